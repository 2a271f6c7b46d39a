/*
 * Paged drug formulary query and its reply: the request filters by insurance company id and search
 * text, with limit and offset, and the reply returns Drugs rows with a count.
 */
using SelsaVel.SqlLiteDB;
using System.Collections.Generic;

namespace SelsaVel.Models.Home.DrugsFormulary
{
    public class ReqDrugFormularyModel
    {
        public int filterInsuranceCompanyId { get; set; }
        public int limit { get; set; }
        public int offset { get; set; }
        public string search { get; set; }
    }

    public class ResDrugFormularyModel
    {
        public List<Drugs> list { get; set; }
        public int count { get; set; }

    }
}
