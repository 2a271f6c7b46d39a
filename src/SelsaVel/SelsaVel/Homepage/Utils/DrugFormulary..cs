using SelsaVel.SqlLiteDB;
using System.Collections.Generic;

namespace SelsaVel.Models.Home.DrugsFormulary
{
    public class ResDrugFormularyModel
    {
        public List<Drugs> list { get; set; }
        public int count { get; set; }

    }
}
