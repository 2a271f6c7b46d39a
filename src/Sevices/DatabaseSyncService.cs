/*
 * Pulls data from the live API into the local SQLite store. SyncDrugsList drives the medicine
 * path. It asks the local Drugs table whether this user already has rows, refreshes the token,
 * calls GetDrugsListFromLiveDB with the device's hardware address, then hands the reply to
 * SaveDrugsList. GetDataFromLiveDB is a separate generic fetch that returns loosely typed JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Configuration;
using SelsaVel.Auxiliary.ApiName;
using SelsaVel.Auxiliary;

using SelsaVel.Models.Home;

using SelsaVel.Models.Database;
using SelsaVel.SqlLiteDB;

namespace SelsaVel.Sevices
{
    public class DatabaseSyncService
    {
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        /// <summary>
        /// The showMessages setting must read true or false in any case, otherwise the conversion
        /// throws when the service is constructed.
        /// </summary>
        private bool showMessagesSetting = Convert.ToBoolean(ConfigurationManager.AppSettings["showMessages"].ToString());
        private APIs api = new APIs();
        private CustomMessages customMessage = new CustomMessages();

        public async Task<object> GetDataFromLiveDB(getDatabaseReq req)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", req.token);
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage response = client.GetAsync(api.getDataBaseAPI + "?list_type=" + req.type).Result;
                if (response.IsSuccessStatusCode)
                {
                    var resp = response.Content.ReadAsStringAsync().Result;
                    // On success Newtonsoft returns its own JSON object or array types here; on a
                    // failing status the raw body string comes back, and null after an exception,
                    // so callers must check the runtime type.
                    return JsonConvert.DeserializeObject<object>(resp);
                }
                else
                {
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        public async Task<resMedicineList> GetDrugsListFromLiveDB(reqMedicineList req)
        {
            if (showMessagesSetting)
            {
                // When showMessages is on, the device id is shown in a blocking box before any
                // request is made.
                MessageBox.Show(req.device_id, "Device Id");
            }
            resMedicineList ress = new resMedicineList();
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", req.token);
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                // want_full_list goes out as the 1 or 0 that SyncDrugsList computes.
                HttpResponseMessage response = client.GetAsync(api.getMedicineDataBaseAPI + "?device_id=" + req.device_id + "&want_full_list=" + req.want_full_list).Result;
                if (response.IsSuccessStatusCode)
                {
                    var resp = response.Content.ReadAsStringAsync().Result;
                    ress = JsonConvert.DeserializeObject<resMedicineList>(resp);
                    return ress;
                }
                else
                {
                    // The error body is read dynamically and its first messages entry kept; the
                    // box below appears only on this failing path, since success has already
                    // returned.
                    var resp = JsonConvert.DeserializeObject<dynamic>(response.Content.ReadAsStringAsync().Result);
                    ress.message = resp.messages[0];
                }
                MessageBox.Show(ress.message, "API Error Message");
                return ress;
            }
            catch (Exception ex)
            {
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    ress.message = "Please check your internet connection.";
                }
                else
                    ress.message = ex.Message;
                MessageBox.Show(ress.message, "API exception");
            }
            return ress;
        }

        /// <summary>
        /// Brings the local medicine list of this pharmacy up to date: the full list the first time,
        /// then only what changed since this device's last sync.
        /// </summary>
        public async Task<resMedicineList> SyncDrugsList(string token, int userId)
        {
            int wantFullList;
            using (var db = new SQLiteDBContext())
            {
                // 1 asks for the full list when this user has no local drugs yet, 0 asks only for
                // changes; a fresh install therefore sends 1.
                wantFullList = db.Drugs.Any(drg => drg.user_id == userId) ? 0 : 1;
            }
            CommonServices commonServices = new CommonServices();
            // Refreshes first so the Globals._publicToken read on the next line is current.
            commonServices.checkAndSetToken();
            resMedicineList list = await GetDrugsListFromLiveDB(new reqMedicineList { device_id = commonServices.GetMACAddress(), want_full_list = wantFullList, token = Globals._publicToken });
            // The reply is saved whether or not the call succeeded; an error reply without body or
            // removals leaves the table unchanged.
            SaveDrugsList(list, userId);
            return list;
        }

        /// <summary>
        /// Stores a synced medicine list in the local Drugs table: each row replaces the pharmacy's row of the same
        /// drug and insurer, after the drugs listed as removed have gone.
        /// </summary>
        public void SaveDrugsList(resMedicineList list, int userId)
        {
            using (var db = new SQLiteDBContext())
            {
                // Removal matches by drug id only, so every insurer's row for that drug goes; a
                // null removal list counts as empty.
                foreach (resRemovalMedicineList removed in list.updatedMedicine ?? new List<resRemovalMedicineList>())
                {
                    db.Drugs.RemoveRange(db.Drugs.Where(drg => drg.user_id == userId && drg.drug_id == removed.drug_id));
                }
                // Removals are saved before the additions, so a drug both removed and re-sent ends
                // up present.
                db.SaveChanges();
                foreach (addMeedicineList drug in list.body ?? new List<addMeedicineList>())
                {
                    db.Drugs.RemoveRange(db.Drugs.Where(drg => drg.user_id == userId && drg.drug_id == drug.drug_id && drg.insurance_company_id == drug.insurance_company_id));
                    db.Drugs.Add(new Drugs
                    {
                        drug_id = drug.drug_id,
                        name = drug.name,
                        brand_name = drug.brand_name,
                        pharmacy_price = drug.pharmacy_price,
                        insurance_company_id = drug.insurance_company_id,
                        insurance_company_name = drug.insurance_company_name,
                        local_agent = drug.local_agent,
                        manufacturer_company = drug.manufacturer_company,
                        dosage_units = drug.dosage_units,
                        quantity_measuring = drug.quantity_measuring,
                        user_id = userId
                    });
                    // Saving after each drug lets the next iteration's delete query see it. If the
                    // body repeats a drug and insurer pair, the last copy wins: two entries for
                    // drug 7 with insurer 2 leave one row.
                    db.SaveChanges();
                }
            }
        }
    }
}
