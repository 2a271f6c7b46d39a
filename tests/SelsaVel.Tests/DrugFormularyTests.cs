/*
 * Fills the local SQLite medicine table from the server's medicine list and reads it back through
 * DrugFormularyService, as the home window and formulary pages do. The constructor logs in,
 * creates the database and deletes the stored rows of the logged-in user, so each test starts with
 * an empty table for Globals._user_id. GetDrugsList fetches either the full list or only the
 * changes, SaveDrugsList writes them, and Formulary and StoredDrugs read the result. Medicine
 * edits made on the server last for the rest of the class because the fixture is shared.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using SelsaVel.Auxiliary.ApiName;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using SelsaVel.Models.Home.DrugsFormulary;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// The local medicine list as the home window fills it after login (DatabaseSyncService.SaveDrugsList) and as the
    /// DrugFormularyList pages read it (DrugFormularyService), against the ApiServer.
    /// </summary>
    public class DrugFormularyTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// The same device id is sent on every fetch; the change-only fetch in the update test
        /// follows a full fetch made with it.
        /// </summary>
        private const string DeviceId = "DRUGTESTDEVICE";
        private readonly ApiServerFixture api;
        private readonly DatabaseSyncService sync = new DatabaseSyncService();

        public DrugFormularyTests(ApiServerFixture api)
        {
            this.api = api;
            api.Login();
            SQLiteDBContext.CreateDatabase();
            using (var db = new SQLiteDBContext())
            {
                // Only rows of the current user are removed, so each test's sync starts from
                // nothing.
                db.Drugs.RemoveRange(db.Drugs.Where(drg => drg.user_id == Globals._user_id));
                db.SaveChanges();
            }
        }

        /// <summary>
        /// The medicine list as DatabaseSyncService.GetDrugsListFromLiveDB asks for it (that method shows MessageBoxes, so it cannot run here).
        /// </summary>
        private resMedicineList GetDrugsList(int wantFullList)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ConfigurationManager.AppSettings["apiEndPoint"]);
            client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // want_full_list 1 returns all twenty seeded rows in body; 0 returns changed rows in
            // body and removed ones in updatedMedicine, as the update test shows.
            HttpResponseMessage response = client.GetAsync(new APIs().getMedicineDataBaseAPI + "?device_id=" + DeviceId + "&want_full_list=" + wantFullList).Result;
            return JsonConvert.DeserializeObject<resMedicineList>(response.Content.ReadAsStringAsync().Result);
        }

        private resMedicineList SyncFullList()
        {
            resMedicineList list = GetDrugsList(1);
            sync.SaveDrugsList(list, Globals._user_id);
            return list;
        }

        /// <summary>
        /// limit is the page size and offset a page index: limit 8 with offset 2 starts at the 17th
        /// row, D0017. insuranceId 0 and an empty search mean no filter.
        /// </summary>
        private static ResDrugFormularyModel Formulary(int insuranceId = 0, string search = "", int limit = 10, int offset = 0) =>
            new DrugFormularyService().GetFormularyDrugs(new ReqDrugFormularyModel { filterInsuranceCompanyId = insuranceId, search = search, limit = limit, offset = offset }).Result;

        private static Drugs[] StoredDrugs(string drugId)
        {
            using (var db = new SQLiteDBContext())
            {
                return db.Drugs.Where(drg => drg.user_id == Globals._user_id && drg.drug_id == drugId).ToArray();
            }
        }

        [Fact]
        public void The_first_sync_stores_the_full_list_for_the_pharmacy()
        {
            resMedicineList list = SyncFullList();

            Assert.Equal(20, list.body.Count);
            Assert.Empty(list.updatedMedicine);
            ResDrugFormularyModel all = Formulary(limit: 100);
            Assert.Equal(20, all.count);
            Assert.Equal(list.body.Select(drug => drug.drug_id).OrderBy(id => id), all.list.Select(drug => drug.drug_id));
            // Single proves the sync stored exactly one row for D0001, stamped with
            // Globals._user_id, which is 101 after login.
            Drugs amoxil = Assert.Single(StoredDrugs("D0001"));
            Assert.Equal(("Amoxil", "Amoxicillin 500mg Capsules", 1, "Liaison Healthcare", 101), (amoxil.brand_name, amoxil.name, amoxil.insurance_company_id, amoxil.insurance_company_name, amoxil.user_id));
        }

        [Fact]
        public void A_later_sync_updates_the_changed_rows_and_removes_the_removed_ones()
        {
            // The added medicine makes 21 rows on the server; after its removal and the change
            // sync the formulary counts 20 again.
            api.Server.AddMedicine("D0901", 3, "Quinine 300mg Tablets", "Quinine", "8.00");
            SyncFullList();
            Assert.Single(StoredDrugs("D0901"));

            api.Server.UpdateMedicinePrice("D0001", 1, "13.75");
            api.Server.RemoveMedicine("D0901", 3);
            // This change-only fetch follows the full sync above. It carries the repriced D0001 in
            // body and the removed D0901 in updatedMedicine. SaveDrugsList updates D0001 in place
            // without a duplicate row and deletes D0901.
            resMedicineList changes = GetDrugsList(0);
            sync.SaveDrugsList(changes, Globals._user_id);

            Assert.Equal("D0001", Assert.Single(changes.body).drug_id);
            Assert.Equal("D0901", Assert.Single(changes.updatedMedicine).drug_id);
            Assert.Equal("13.75", Assert.Single(StoredDrugs("D0001")).pharmacy_price);
            Assert.Empty(StoredDrugs("D0901"));
            Assert.Equal(20, Formulary().count);
        }

        [Fact]
        public void The_formulary_is_filtered_by_insurer()
        {
            SyncFullList();

            ResDrugFormularyModel uap = Formulary(insuranceId: 2);

            Assert.Equal(5, uap.count);
            Assert.Equal(new[] { "D0006", "D0007", "D0008", "D0009", "D0010" }, uap.list.Select(drug => drug.drug_id));
            Assert.All(uap.list, drug => Assert.Equal("UAP Old Mutual", drug.insurance_company_name));
        }

        [Fact]
        public void The_formulary_is_searched_by_generic_name_within_the_insurer()
        {
            SyncFullList();

            // The search ignores case: upper-case text finds both amoxicillin rows across
            // insurers, and insurer 3 narrows them to the one suspension.
            Assert.Equal(new[] { "D0001", "D0015" }, Formulary(search: "AMOXICILLIN").list.Select(drug => drug.drug_id));
            ResDrugFormularyModel jubilee = Formulary(insuranceId: 3, search: "amoxicillin");
            Assert.Equal(1, jubilee.count);
            Assert.Equal("Amoxicillin 250mg Suspension", Assert.Single(jubilee.list).name);
        }

        [Fact]
        public void The_formulary_is_paged_in_drug_id_order_with_a_shorter_last_page()
        {
            SyncFullList();

            ResDrugFormularyModel first = Formulary(limit: 8, offset: 0);
            ResDrugFormularyModel second = Formulary(limit: 8, offset: 1);
            ResDrugFormularyModel last = Formulary(limit: 8, offset: 2);

            // count is the filtered total on every page, while list holds only that page: 8, 8 and
            // the remaining 4 of 20.
            Assert.Equal((20, 20, 20), (first.count, second.count, last.count));
            Assert.Equal((8, 8, 4), (first.list.Count, second.list.Count, last.list.Count));
            Assert.Equal(("D0001", "D0009", "D0017", "D0020"), (first.list[0].drug_id, second.list[0].drug_id, last.list[0].drug_id, last.list[3].drug_id));
        }

        [Fact]
        public void With_nothing_synced_or_found_the_formulary_is_empty()
        {
            // With no rows for this user, the result has a zero count and an empty list rather
            // than null.
            ResDrugFormularyModel nothingSynced = Formulary();
            Assert.Equal(0, nothingSynced.count);
            Assert.Empty(nothingSynced.list);

            SyncFullList();
            ResDrugFormularyModel nothingFound = Formulary(search: "no such medicine");
            Assert.Equal(0, nothingFound.count);
            Assert.Empty(nothingFound.list);
        }
    }
}
