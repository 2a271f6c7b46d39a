/*
 * Fixed texts for the pharmacist, held as get-only properties so every instance carries the same
 * strings.
 */
namespace SelsaVel.Auxiliary
{
    /// <summary>
    /// Texts shown to the pharmacist. authError is the backend's answer to a missing, unknown or expired token.
    /// </summary>
    public class CustomMessages
    {
        /// <summary>
        /// ApiRequest compares the backend's first message with this text by exact string equality
        /// and, on a match, empties Globals._publicToken; any change in wording or punctuation here
        /// or on the backend stops that match.
        /// </summary>
        public string authError { get; } = "Your session has expired. Please login again.";
        public string somthing_went_wrong { get; } = "Something went wrong. Please try again.";
        public string no_data_found { get; } = "No data found.";
        public string invalid_otp { get; } = "Invalid OTP. Please enter the correct code.";
        public string select_country { get; } = "Please select a country.";
        public string select_insurance_company { get; } = "Please select an insurance company.";
        public string invalid_phone_number { get; } = "Please enter a valid phone number.";
        public string delete_confirmation { get; } = "Are you sure you want to delete this?";
        public string enter_patient_name_mobile_number_membership { get; } = "Please enter the patient's name, mobile number or membership number.";
        public string error_Add_MembershipCard { get; } = "Please add the membership card.";
        public string otp_resend_success { get; } = "The OTP has been sent again.";
    }
}
