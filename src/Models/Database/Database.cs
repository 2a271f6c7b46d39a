/*
 * Request and response shapes for fetching data with a token, adding drugs to a claim, and
 * fetching a medicine list. resMedicineList returns full entries in body and, as a separate list,
 * bare drug_id values in updatedMedicine. reqMedicineList sends a device_id, a token and an int
 * want_full_list. No class holds logic, and unset lists stay null.
 */
using System.Collections.Generic;

namespace SelsaVel.Models.Database
{
    public class getDatabaseReq
    {
        public string token { get; set; }
        public int type { get; set; }
    }

    /// <summary>
    /// Every field but claim_id is a string, so price, dosage and duration are all carried as text.
    /// </summary>
    public class addClaimDrugsReq
    {
        public int claim_id { get; set; }
        public string medicine_name { get; set; }
        public string dosage { get; set; }
        public string price { get; set; }
        public string frequency { get; set; }
        public string duration { get; set; }
        public string food_instruction { get; set; }
        public string formulation { get; set; }
        public string route_of_administarion { get; set; }
        public string notes { get; set; }

    }

    public class claimDrugRes
    {
        public string status { get; set; }
    }

    public class addMeedicineList
    { 
        public int id { get; set; }
        /// <summary>
        /// Carries both an int id and a string drug_id, and resRemovalMedicineList names its
        /// entries by drug_id alone.
        /// </summary>
        public string drug_id { get; set; }
        public string brand_name { get; set; }
        public string name { get; set; }
        public string pharmacy_price { get; set; }
        public int insurance_company_id { get; set; }
        public string insurance_company_name { get; set; }
        public string local_agent { get; set; }
        public string manufacturer_company { get; set; }
        public string dosage_units { get; set; }
        public string quantity_measuring { get; set; }
    }

    public class resMedicineList
    {
        public List<addMeedicineList> body { get; set; }
        public List<resRemovalMedicineList> updatedMedicine { get; set; }
        public string message { get; set; }
    }

    public class resRemovalMedicineList
    {
        public string drug_id { get; set; }
    }
    public class reqMedicineList
    {
        public string device_id { get; set; }
        /// <summary>
        /// An int, not a bool, and 0 when unset.
        /// </summary>
        public int want_full_list { get; set; }
        public string token { get; set; }
    }
}
