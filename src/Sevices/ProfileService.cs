/*
 * Wraps the profile and work-time endpoints of the configured API. Each method builds a fresh
 * HttpClient against the apiEndPoint setting, lets CommonServices prepare the shared token, sends
 * it as the SelsaVel-Token header and waits on the call with .Result. A success body is
 * deserialized with Json.NET into the response model. An error body is read for its first message,
 * and if that matches the configured auth-error text, Globals._publicToken is emptied; every call
 * here reads that field. Failures reach callers as a message on the returned object, except in
 * GetWorkTime, which returns null when an exception is thrown.
 */
using SelsaVel.Auxiliary;
using SelsaVel.Models.Home;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace SelsaVel.Sevices
{
    public class ProfileService
    {
        /// <summary>
        /// Read once per instance from app settings; every request below either resolves against it
        /// as BaseAddress or appends to it by hand.
        /// </summary>
        string apiURL = System.Configuration.ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        SelsaVel.Auxiliary.ApiName.APIs api = new SelsaVel.Auxiliary.ApiName.APIs();
        CustomMessages customMessage = new CustomMessages();
        private CommonServices commonServices = new CommonServices();
        public async Task<RespGetUserProfile> GetUserProfile(string token)
        {
            RespGetUserProfile responseObj = new RespGetUserProfile();
            try
            {
                // Runs before the header is built because the token header below reads
                // Globals._publicToken at that moment, so whatever this call leaves there is what
                // gets sent.
                commonServices.checkAndSetToken();
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);
                // Country, city, language, timezone and API version go out as fixed values here;
                // only UpdateUserProfile takes the country from its caller.
                client.DefaultRequestHeaders.Add("SelsaVel-country", "ke");
                client.DefaultRequestHeaders.Add("SelsaVel-city", "186301");
                client.DefaultRequestHeaders.Add("SelsaVel-language", "en");
                client.DefaultRequestHeaders.Add("SelsaVel-timezone", "330");
                client.DefaultRequestHeaders.Add("SelsaVel-APIVersion", "3.0");
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // The relative path resolves against BaseAddress, and .Result waits synchronously,
                // so a failure arrives wrapped in an AggregateException and is handled by the
                // catch below.
                HttpResponseMessage response = client.GetAsync(api.getUserProfileAPI).Result;
                if (response.IsSuccessStatusCode)
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    responseObj = JsonConvert.DeserializeObject<RespGetUserProfile>(resp);
                }
                else
                {
                    errorResponse resp = JsonConvert.DeserializeObject<errorResponse>(response.Content.ReadAsStringAsync().Result);
                    // Only the first message of the error body is passed to the caller.
                    responseObj.message = resp.messages[0];
                    if (resp.messages[0] == customMessage.authError)
                    {
                        // Emptying the shared token affects every later request in this process
                        // that reads Globals._publicToken, including the other services.
                        Globals._publicToken = string.Empty;
                    }

                    return responseObj;
                }
            }
            catch (Exception ex)
            {
                // Compares the aggregate's whole message text, so only a host lookup failure
                // worded exactly this way becomes the connection hint; any other message is copied
                // through as is.
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    responseObj.message = "Please check your internet connection.";
                }
                else
                    responseObj.message = ex.Message;
            }
            return responseObj;
        }

        public async Task<RespGetUserProfile> UpdateUserProfile(ReqUpdateUserProfile req, string token, string countryCode)
        {
            RespGetUserProfile responseObj = new RespGetUserProfile();
            try
            {
                commonServices.checkAndSetToken();
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);
                client.DefaultRequestHeaders.Add("SelsaVel-country", countryCode);
                client.DefaultRequestHeaders.Add("SelsaVel-city", "186301");
                client.DefaultRequestHeaders.Add("SelsaVel-language", "en");
                client.DefaultRequestHeaders.Add("SelsaVel-timezone", "330");
                client.DefaultRequestHeaders.Add("SelsaVel-APIVersion", "3.0");
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // Unlike GetUserProfile, the full URL is built by hand here, and the whole request
                // object is serialized as the JSON body of the PATCH.
                HttpResponseMessage response = client.PatchAsync(apiURL + api.getUserProfileAPI, new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json")).Result;
                if (response.IsSuccessStatusCode)
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    responseObj = JsonConvert.DeserializeObject<RespGetUserProfile>(resp);
                }
                else
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    // Error bodies here are read as errorRes, a different model from the
                    // errorResponse used in GetUserProfile.
                    errorRes res = JsonConvert.DeserializeObject<errorRes>(resp);
                    responseObj.message = res.messages[0];
                    if(res.messages[0] == customMessage.authError)
                    {
                        Globals._publicToken = string.Empty;
                    }

                    return responseObj;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    responseObj.message = "Please check your internet connection.";
                }
                else
                    responseObj.message = ex.Message;
            }
            return responseObj;
        }
        
        public async Task<resGetWorkTime> GetWorkTime(string token, int userId)
        {
            resGetWorkTime responseObj = new resGetWorkTime();
            try
            {
                commonServices.checkAndSetToken();
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(apiURL);
                client.DefaultRequestHeaders.Add("SelsaVel-Token", Globals._publicToken);

                // userId is appended straight onto the path with no separator added here, so an id
                // of 42 yields getWorkTimeAPI immediately followed by 42.
                HttpResponseMessage response = client.GetAsync(api.getWorkTimeAPI + userId).Result;
                if (response.IsSuccessStatusCode)
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<resGetWorkTime>(resp);
                }
                else
                {
                    string resp = response.Content.ReadAsStringAsync().Result;
                    // The error body is parsed into the same model as a success, so callers read
                    // the server's messages from responseObj.messages.
                    responseObj = JsonConvert.DeserializeObject<resGetWorkTime>(resp);
                    if(responseObj.messages[0] == customMessage.authError)
                    {
                        Globals._publicToken = string.Empty;
                    }
                    return responseObj;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Somthing went worng");
                // Callers must handle null, because any exception, including a failed parse, ends
                // here.
                return null;
            }
        }
    }
}
