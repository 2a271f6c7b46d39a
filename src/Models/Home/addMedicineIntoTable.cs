/*
 * One medicine row with prescription details. Every field but the int id is a string, including
 * price and quantity, and like addMeedicineList it pairs an int id with a string drug_id.
 */
namespace SelsaVel.Models.Home
{
  public  class addMedicineIntoTable
    {
        public int id { get; set; }
        public string drug_id { get; set; }
        public string name { get; set; }
        public string dosage { get; set; }
        public string price { get; set; }
        public string frequency { get; set; }
        public string duration { get; set; }
        public string foodInstruction { get; set; }
        public string formulation { get; set; }
        public string notes { get; set; }
        public string quantity { get; set; }
        public string supplyingFrequency { get; set; }
        public string repetitionCycle { get; set; }

    }
}
