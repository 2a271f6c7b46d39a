using SelsaVel.Models.Database;

namespace SelsaVel.SqlLiteDB
{
    /// <summary>
    /// A medicine of the pharmacy's list for one insurer: a row of the synced list, with the pharmacy's user id.
    /// </summary>
    public class Drugs : addMeedicineList
    {
        public int user_id { get; set; }
    }

    /// <summary>
    /// A row of the full-text index over Drugs.
    /// </summary>
    public class DrugsFTS
    {
        public long RowId { get; set; }
        public string drug_id { get; set; }
        public string name { get; set; }
        public string brand_name { get; set; }
        public string pharmacy_price { get; set; }
        public int insurance_company_id { get; set; }
        public int user_id { get; set; }
    }

    /// <summary>
    /// The step of the create-claim form a drafted claim was left at.
    /// </summary>
    public class DraftClaimFormState
    {
        public int drafted_cliam_Id { get; set; }
        public int form_state { get; set; }
    }

    public class Doctors
    {
    }

    public class Hospitals
    {
    }
}
