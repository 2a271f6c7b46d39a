/*
 * Fetches the home dashboard data from the API, refreshing the access token first and turning
 * failures into a message on the returned object instead of an exception.
 */
using SelsaVel.Auxiliary;
using SelsaVel.Auxiliary.ApiName;
using SelsaVel.Models;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;

namespace SelsaVel.Sevices
{
    public class DashboardService
    {
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private APIs api = new APIs();
        private CustomMessages customMessage = new CustomMessages();
        private CommonServices _commonServices = new CommonServices();

        public async Task<respGetDashboardData> GetDashboardData(string token)
        {
            respGetDashboardData responseObj = new respGetDashboardData();
            try
            {
                // Must run before the headers are built, since the refresh may replace the
                // Globals._publicToken that the next lines send.
                _commonServices.checkAndSetToken();

                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);
                client.DefaultRequestHeaders.Add("SelsaVel-country", "ke");
                client.DefaultRequestHeaders.Add("SelsaVel-city", "186301");
                client.DefaultRequestHeaders.Add("SelsaVel-language", "en");
                client.DefaultRequestHeaders.Add("SelsaVel-timezone", "330");
                client.DefaultRequestHeaders.Add("SelsaVel-APIVersion", "3.0");
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage response = client.GetAsync(api.getDashBoardAPI).Result;
                if (response.IsSuccessStatusCode)
                {
                    var resp = response.Content.ReadAsStringAsync().Result;
                    responseObj = JsonConvert.DeserializeObject<respGetDashboardData>(resp);
                }
                else
                {
                    var resp = JsonConvert.DeserializeObject<errorResponse>(response.Content.ReadAsStringAsync().Result);
                    // Only the first server message is kept; if it equals the configured auth
                    // error text, the shared token is cleared so later calls go out without it.
                    responseObj.message = resp.messages[0];

                    if (resp.messages[0] == customMessage.authError)
                    {
                        Globals._publicToken = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // The whole message text is compared, so only this exact wording of a host lookup
                // failure gets the connection hint; any other exception passes its own message
                // through.
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    responseObj.message = "Please check your internet connection.";
                }
                else
                    responseObj.message = ex.Message;
            }
            // Every path ends here with an object, so callers tell success from failure by its
            // message field.
            return responseObj;
        }
    }
}
