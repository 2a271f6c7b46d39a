/*
 * Supplier list and supplier medicine list replies, each with a message, a body list and a count,
 * plus a limit and offset request for suppliers. count is a string, while SupplierListBody.id is
 * an int. Stock and refill date are strings as well, and an unset body stays null.
 */
using System.Collections.Generic;

namespace SelsaVel.Models.Home.Supplier
{
    #region Supplier List
    public class respGetSupplierList
    {
        public string message { get; set; }
        public List<SupplierListBody> body { get; set; }
        public string count { get; set; }
    }
    public class SupplierListBody
    {
        public int id { get; set; }
        public string supplier_name { get; set; }
        public string supplier_phone { get; set; }
        public string supplier_email { get; set; }
        public string supplier_address { get; set; }
    }
    public class reqSupplierList
    {
        /// <summary>
        /// Both stay 0 when not set.
        /// </summary>
        public int limit { get; set; }
        public int offset { get; set; }
    }

    public class supplierMedicineListBody
    {
        public string medicine_name { get; set; }
        public string medicine_code { get; set; }
        public string medicine_stock { get; set; }
        public string stock_rifilled_date { get; set; }
    }

    public class respGetSupplierMedicineList
    {
        public string message { get; set; }
        public List<supplierMedicineListBody> body { get; set; }
        public string count { get; set; }
    }
    #endregion
}
