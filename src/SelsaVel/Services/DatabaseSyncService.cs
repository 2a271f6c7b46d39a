using System;
using System.Windows;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Configuration;
using SelsaVel.Auxiliary.ApiName;
using SelsaVel.Auxiliary;

using SelsaVel.Models.Home;

using SelsaVel.Models.Database;

namespace SelsaVel.Sevices
{
    public class DatabaseSyncService
    {
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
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
                MessageBox.Show(req.device_id, "Device Id");
            }
            resMedicineList ress = new resMedicineList();
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", req.token);
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage response = client.GetAsync(api.getMedicineDataBaseAPI + "?device_id=" + req.device_id + "&want_full_list=" + req.want_full_list).Result;
                if (response.IsSuccessStatusCode)
                {
                    var resp = response.Content.ReadAsStringAsync().Result;
                    ress = JsonConvert.DeserializeObject<resMedicineList>(resp);
                    return ress;
                }
                else
                {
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


    }
}
