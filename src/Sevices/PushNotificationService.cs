/*
 * Fetches push notifications by sending the request object as JSON in a PUT to the
 * getTemplateClaimsCount endpoint, using the token carried in the request rather than
 * Globals._publicToken. A success body becomes the returned respPushNotification. A non-success
 * response leaves that object as constructed, and an exception becomes its message.
 */
using SelsaVel.Auxiliary;
using SelsaVel.Models.Home;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace SelsaVel.Sevices
{
    public class PushNotificationService
    {
        string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        SelsaVel.Auxiliary.ApiName.APIs api = new SelsaVel.Auxiliary.ApiName.APIs();
        CustomMessages customMessage = new CustomMessages();
        private CommonServices _commonService = new CommonServices();

        public async Task<respPushNotification> GetPushNotifications(reqPushNotification req)
        {
            // Called outside the try, so an exception thrown here reaches the caller instead of
            // being turned into a message.
            _commonService.checkAndSetToken();
            respPushNotification responseObj = new respPushNotification();
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", req.token);

                HttpResponseMessage response = client.PutAsync(apiURL + api.getTemplateClaimsCount,
                    new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json")).Result;
                if (response.IsSuccessStatusCode)
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    responseObj = JsonConvert.DeserializeObject<respPushNotification>(resp);
                }
                else
                {
                    // The error body is read but not stored, so the caller gets the object as
                    // constructed, with no message from the server.
                    string resp = response.Content.ReadAsStringAsync().Result;
                } 
            }
            catch (Exception ex)
            {
                // Matches only this exact aggregate text; any other exception message is copied
                // verbatim.
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    responseObj.message = "Please check your internet connection.";
                }
                else
                    responseObj.message = ex.Message;
            }
            return responseObj;
        }
    }
}
