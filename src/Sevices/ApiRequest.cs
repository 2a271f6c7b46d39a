/*
 * Each Send builds a fresh HttpClient, picks the token, adds the headers and an optional JSON
 * body, and waits for the answer. It then either deserializes a 2xx body into T or reads the error
 * body. Every failure ends at the same return of new T(), so callers learn of it only through
 * error.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Home;

namespace SelsaVel.Sevices
{
    /// <summary>
    /// One call to the backend the way the services here make it: the token headers, a JSON body,
    /// the answer of a 2xx read into T; otherwise the backend's messages[0] (an auth error clears the token)
    /// or the exception's text comes back in error.
    /// </summary>
    internal class ApiRequest
    {
        /// <summary>
        /// Read once per ApiRequest instance; AccountService and ClaimService each construct their
        /// own.
        /// </summary>
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private CustomMessages customMessage = new CustomMessages();
        private CommonServices commonServices = new CommonServices();

        public T Send<T>(HttpMethod method, string path, object body, string token, out string error, string countryCode = null) where T : new()
        {
            error = null;
            try
            {
                if (!string.IsNullOrEmpty(Globals._refresh_token))
                {
                    // A stored refresh token marks a logged-in session: checkAndSetToken runs
                    // first, and Globals._publicToken then overrides the token argument.
                    commonServices.checkAndSetToken();
                    token = Globals._publicToken;
                }
                HttpClient client = new HttpClient();
                // A null token goes out as an empty header value.
                client.DefaultRequestHeaders.Add("SelsaVel-Token", token ?? string.Empty);
                if (countryCode != null)
                {
                    client.DefaultRequestHeaders.Add("SelsaVel-country", countryCode);
                }
                client.DefaultRequestHeaders.Add("SelsaVel-APIVersion", "3.0");
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpRequestMessage request = new HttpRequestMessage(method, apiURL + path);
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }

                HttpResponseMessage response = client.SendAsync(request).Result;
                string resp = response.Content.ReadAsStringAsync().Result;
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<T>(resp);
                }

                errorResponse errorResp = JsonConvert.DeserializeObject<errorResponse>(resp);
                // If the error body has no messages or is not the expected JSON, the exception
                // thrown here lands in the catch, and its text becomes error.
                error = errorResp.messages[0];
                if (error == customMessage.authError)
                {
                    Globals._publicToken = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Only this exact wording of a failed host lookup becomes the connection hint;
                // every other exception passes its own message.
                if (ex.Message == "One or more errors occurred. (No such host is known.)")
                {
                    error = "Please check your internet connection.";
                }
                else
                    error = ex.Message;
            }
            return new T();
        }

        /// <summary>
        /// The messages of an answer, or the error in their place.
        /// </summary>
        public static List<string> Messages(string error, List<string> messages)
        {
            // E.g. error "Timeout" with messages ["ok"] gives ["Timeout"]; a null error returns
            // messages unchanged, even if they are null.
            return error != null ? new List<string> { error } : messages;
        }
    }
}
