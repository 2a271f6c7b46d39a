/*
 * Pages and searches the signed-in user's locally stored drugs for the formulary view. Results are
 * limited to one insurer or to every insurer in the global list. It returns the page together with
 * the total number of matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Home;
using SelsaVel.Models.Home.DrugsFormulary;
using SelsaVel.SqlLiteDB;

namespace SelsaVel.Sevices
{
    public class DrugFormularyService
    {
        private CustomMessages customMessage = new CustomMessages();

        public async Task<ResDrugFormularyModel> GetFormularyDrugs(ReqDrugFormularyModel req)
        {
            ResDrugFormularyModel mainRes = new ResDrugFormularyModel();
            List<Drugs> lst = new List<Drugs>();
            int count = 0;
            try
            {
                List<InsuranceComapny> listIns = new List<InsuranceComapny>();
                int[] ids;

                listIns = Globals._globalInsuranceList;

                int compCount = 1;
                // A filter id of 0 means all insurers: the id array is sized and filled from
                // Globals._globalInsuranceList, so an empty list yields no rows and a count of 0.
                // Any other value is the single insurer searched.
                if (req.filterInsuranceCompanyId == 0)
                {
                    compCount = listIns.Count;
                }

                int[] id = new int[compCount];
                if (req.filterInsuranceCompanyId == 0)
                {
                    for (int i = 0; i < listIns.Count; i++)
                    {
                        id[i] = listIns[i].id;
                    }
                }
                else
                {
                    id[0] = req.filterInsuranceCompanyId;
                }
                ids = id;

                using (var dBContext = new SQLiteDBContext())
                {
                    if (string.IsNullOrWhiteSpace(req.search))
                    {
                        // ToList runs before Skip and Take, so every matching row is loaded and
                        // then paged in memory. offset is a page index: limit 20 with offset 2
                        // skips 40 rows and returns rows 41 to 60.
                        var selected = dBContext.Drugs.Where(drg => drg.user_id == Globals._user_id && ids.Contains(drg.insurance_company_id))
                                                                                                                                .OrderBy(x => x.drug_id)
                                                                                                                                .ToList()
                        .Skip(req.limit * req.offset)
                        .Take(req.limit);
                        lst = selected.ToList();
                        // The count repeats the filter without paging so the caller can size its
                        // pager.
                        count = dBContext.Drugs.Where(drg => drg.user_id == Globals._user_id && ids.Contains(drg.insurance_company_id)).ToList().Count;
                    }
                    else
                    {
                        // Both sides are lowered, so this is a case-insensitive substring match on
                        // dosage units, manufacturer, local agent, brand name or drug name;
                        // matching any one field is enough.
                        var selectedList = dBContext.Drugs.Where(drg => drg.user_id == Globals._user_id && (ids.Contains(drg.insurance_company_id)
                        && (drg.dosage_units.ToLower().Contains(req.search.ToLower())
                        || drg.manufacturer_company.ToLower().Contains(req.search.ToLower())
                        || drg.local_agent.ToLower().Contains(req.search.ToLower())
                        || drg.brand_name.ToLower().Contains(req.search.ToLower())
                        || drg.name.ToLower().Contains(req.search.ToLower())))).OrderBy(x => x.drug_id)
                                                                                                                                .ToList()
                        .Skip(req.limit * req.offset)
                        .Take(req.limit);
                        lst = selectedList.ToList();
                        // Same filter as the search above, counted before paging.
                        count = dBContext.Drugs.Where(drg => drg.user_id == Globals._user_id && (ids.Contains(drg.insurance_company_id) && (drg.dosage_units.ToLower().Contains(req.search.ToLower())
                        || drg.manufacturer_company.ToLower().Contains(req.search.ToLower())
                        || drg.local_agent.ToLower().Contains(req.search.ToLower())
                        || drg.brand_name.ToLower().Contains(req.search.ToLower())
                        || drg.name.ToLower().Contains(req.search.ToLower())))).ToList().Count;
                    }
                }
                mainRes.list = lst;
                mainRes.count = count;
            }
            catch (Exception ex)
            {
                // Failures are rethrown unchanged, unlike in the API services, so callers must
                // handle them.
                throw;
            }

            return mainRes;
        }
    }
}
