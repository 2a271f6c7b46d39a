/*
 * Request to add a supplier, with name, phone, email and address strings, and add and update
 * replies that carry only a msz string.
 */
namespace SelsaVel.Models.Home.Supplier
{
    #region Add Supplier
    public class reqAddSupplier 
    {
        public string supplier_name { get; set; }
        public string supplier_phone { get; set; }
        public string supplier_email { get; set; }
        public string supplier_address { get; set; }
    }
    public class respAddSupplier
    {
        public string msz { get; set; }

    }
    
    public class respUpdateSupplier 
    {
        public string msz { get; set; }
    }
    #endregion
}
