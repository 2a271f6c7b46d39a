namespace SelsaVel.Auxiliary.Enum
{
    /// <summary>
    /// Medicine forms: the names are the form combo's texts with "_" for spaces, the values the backend's codes.
    /// </summary>
    public enum EnumMedicineFormParams
    {
        Tablet = 1,
        Capsule = 2,
        Syrup = 3,
        Suspension = 4,
        Injection = 5,
        Cream = 6,
        Ointment = 7,
        Drops = 8,
        Inhaler = 9
    }

    /// <summary>
    /// Food instructions: the combo's texts with "_" for spaces and no "/"; 0 is shown as "NA".
    /// </summary>
    public enum EnumMedicineFoodInstructions
    {
        NA = 0,
        Before_Food = 1,
        After_Food = 2,
        With_Food = 3,
        Empty_Stomach = 4
    }

    /// <summary>
    /// How often a dose is taken: the value is the number of doses a day.
    /// </summary>
    public enum EnumMedicineFrequncy
    {
        Once_a_day = 1,
        Twice_a_day = 2,
        Three_times_a_day = 3,
        Four_times_a_day = 4
    }

    /// <summary>
    /// The backend's folder for an uploaded image: the patient's cards and ID, or the claim's documents.
    /// </summary>
    public enum EnumImageUploadType
    {
        patients = 0,
        claims = 1
    }

    /// <summary>
    /// A claim's status in the claim list ("_" shown as a space); 0 is a template.
    /// </summary>
    public enum listStatus
    {
        Template = 0,
        In_Review = 1,
        Approved = 2,
        Declined = 3
    }

    /// <summary>
    /// The step a drafted claim is kept at locally (DraftClaimFormState.form_state).
    /// </summary>
    public enum FormStatus
    {
        submitted = 1,
        send_otp_not_initiated = 2,
        picture_missing = 12
    }
}
