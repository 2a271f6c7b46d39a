/*
 * Account calls built on ApiRequest.Send. Most methods take the answer, or a fresh default answer
 * on failure, and write the error text into its message or messages field, so callers test that
 * field. Login runs SendOtp, then VerifyOtp, then StartSession, which stores the tokens in
 * Globals. From then on ApiRequest replaces whatever token a method passes with
 * Globals._publicToken.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SelsaVel.Auxiliary.ApiName;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;

namespace SelsaVel.Sevices
{
    /// <summary>
    /// Login with phone number and OTP, sign-up, countries and cities, and file uploads.
    /// </summary>
    public class AccountService
    {
        private APIs api = new APIs();
        private ApiRequest apiRequest = new ApiRequest();

        public async Task<respSendOtp> SendOtp(reqSendOtp req)
        {
            respSendOtp responseObj = apiRequest.Send<respSendOtp>(HttpMethod.Post, api.sendOtpAPI, req, Globals._publicToken, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<respVerifyOtp> VerifyOtp(reqVerifyOtp req)
        {
            // No token here: before login ApiRequest sends an empty token header.
            respVerifyOtp responseObj = apiRequest.Send<respVerifyOtp>(HttpMethod.Post, api.verifyOtpAPI, req, null, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        /// <summary>
        /// Starts the session of a logged-in pharmacy: its tokens, phone and country go into Globals, then
        /// its user id and its insurers, on which the other services and the local medicine list filter.
        /// </summary>
        public async Task<RespGetUserProfile> StartSession(respVerifyOtp res, reqVerifyOtp req, string countryCode)
        {
            // Globals are set before the profile and insurer calls because ApiRequest reads
            // Globals._refresh_token to decide which token to send.
            Globals._publicToken = res.access_token;
            Globals._refresh_token = res.refresh_token;
            Globals._token_Time = DateTime.Now;
            Globals._phone_id = req.phone_id;
            Globals._phone_code = req.phone_code;
            Globals._phone_number = req.phone_number;
            Globals._os_type = req.os_type;
            Globals._country_code = countryCode;

            RespGetUserProfile profile = await new ProfileService().GetUserProfile(res.access_token);
            // message carries the error text on failure, so a failed profile fetch leaves
            // Globals._user_id as it was, and the profile is still returned.
            if (string.IsNullOrWhiteSpace(profile.message))
            {
                Globals._user_id = profile.id;
            }
            respInsuranceList insurances = await new ClaimService().GetInsuranceList(new reqInsuranceList { token = res.access_token });
            // An empty list stands in when the call fails or the answer has no body, so readers of
            // _globalInsuranceList never see null.
            Globals._globalInsuranceList = insurances.body ?? new List<InsuranceComapny>();
            return profile;
        }

        public async Task<RespSignup> Signup(ReqSignup req, string token)
        {
            RespSignup responseObj = apiRequest.Send<RespSignup>(HttpMethod.Post, api.signupAPI, req, token, out string error);
            // On error, messages becomes a one-item list holding the error text.
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<respSettings> GetSettings()
        {
            respSettings responseObj = apiRequest.Send<respSettings>(HttpMethod.Get, api.getSettingsAPI, null, Globals._publicToken, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<respGetCities> GetSearchCities(string search, string countryCode, string countryId)
        {
            // Each value is URL-encoded; e.g. search "St Paul" becomes "St+Paul", and an "&"
            // inside a value becomes "%26" rather than splitting the query.
            string path = api.getSearchCitiesAPI + "?search=" + WebUtility.UrlEncode(search) + "&country_code=" + WebUtility.UrlEncode(countryCode) + "&country_id=" + WebUtility.UrlEncode(countryId);
            // The error text is dropped: on failure the caller gets a default respGetCities.
            return apiRequest.Send<respGetCities>(HttpMethod.Get, path, null, Globals._publicToken, out string error);
        }

        public async Task<resSetCity> UpdateCityService(reqSetCity req, string token, string countryCode)
        {
            // countryCode goes out as the extra country header, which only this call in
            // AccountService sets.
            resSetCity responseObj = apiRequest.Send<resSetCity>(HttpMethod.Put, api.setCityAPI, req, token, out string error, countryCode);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<respUploadImage> UplaodImage(reqUploadImage req, string token)
        {
            // UplaodImage and UplaodDocument send the same request type and differ only in the
            // path.
            respUploadImage responseObj = apiRequest.Send<respUploadImage>(HttpMethod.Post, api.uploadImageAPI, req, token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<respUploadImage> UplaodDocument(reqUploadImage req, string token)
        {
            respUploadImage responseObj = apiRequest.Send<respUploadImage>(HttpMethod.Post, api.uploadDocumentAPI, req, token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }
    }
}
