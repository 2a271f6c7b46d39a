/*
 * Plain request and response classes for listing cities, setting a city, uploading an image and,
 * in the nested Otp namespace, sending and verifying one-time codes, checking the app version and
 * updating a phone number. Types pair up inside each region: a req class holds what is sent and a
 * resp or res class holds what comes back, as the summary above respGetCities pairs reqCities with
 * it. None of the classes holds logic or shared state. Every member is an auto-property, so an
 * unset string or list stays null and an unset int stays 0.
 */
using System;
using System.Collections.Generic;

namespace SelsaVel.Models.Accounts
{
    #region Get Cities 
    /// <summary>
    /// GET CITIES
    /// reqCities
    /// respGetCities
    /// </summary>
    public class respGetCities
    {
        /// <summary>
        /// Null until assigned, so a missing body and an empty list are different values, and code
        /// that loops over it needs a null check first.
        /// </summary>
        public List<Cities> body { get; set; }
     }

    /// <summary>
    /// id is an int, the same type as reqSetCity.city_id.
    /// </summary>
    public class Cities
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    #endregion

    #region Set Cities 
    /// <summary>
    /// SET CITIES
    /// reqSetCity
    /// resSetCity
    /// </summary>
    public class reqSetCity
    {
        /// <summary>
        /// Defaults to 0 when not set, so an unfilled request still carries a number.
        /// </summary>
        public int city_id { get; set; }
    }
   
    public class resSetCity
    {
        /// <summary>
        /// id is a string here, while Cities.id is an int.
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// A list of strings, where most replies in this file carry a single message string.
        /// </summary>
        public List<string> messages { get; set; }
        public int code { get; set; }
    }
    #endregion

    #region Cities
    public class reqCities
    {
        public string SelsaVel_country { get; set; }
        /// <summary>
        /// active is an int rather than a bool, and it stays 0 when unset, as limit and offset do.
        /// </summary>
        public int active { get; set; }
        public int limit { get; set; }
        public int offset { get; set; }
    }
    #endregion

    #region Upload Document
    public class reqUploadImage
    {
        /// <summary>
        /// The image is sent as a string, and respUploadImage also returns it as a string, not as
        /// bytes.
        /// </summary>
        public string image { get; set; }
        public string type { get; set; }
    }
    public class respUploadImage
    {
        public string image { get; set; }
        public string message { get; set; }
    }
    #endregion

    namespace Otp
    {
        #region Send Otp
        /// <summary>
        /// The phone is given both split, as phone_code plus phone_number, and whole, as
        /// full_phone_number, and nothing here keeps the two in step.
        /// </summary>
        public class reqSendOtp
        {
            /// <summary>
            /// An int rather than a bool, so it is 0 unless set.
            /// </summary>
            public int is_claim_verification { get; set; }
            public string phone_id { get; set; }
            public string phone_code { get; set; }
            public string phone_number { get; set; }
            public int user_role { get; set; }
            public int os_type { get; set; }
            public string full_phone_number { get; set; }
            public int insurance_company_id { get; set; }
        }
        public class respSendOtp
        {
            /// <summary>
            /// An int, the same type as respVerifyOtp.user_status.
            /// </summary>
            public int user_status { get; set; }
            public string message { get; set; }
        }
        #endregion

        #region Update Version
        /// <summary>
        /// Update Version
        /// </summary>
        public class reqUpdateVersion
        {
            /// <summary>
            /// Unlike the OTP requests, os_type and user_role are strings here, so the same values
            /// must be given as text.
            /// </summary>
            public string current_version { get; set; }
            public string os_type { get; set; }
            public string user_role { get; set; }
        }
        public class respUpdateVersion
        {
            /// <summary>
            /// Both flags come back as strings, so callers compare text rather than test a bool.
            /// </summary>
            public string allow_to_continue { get; set; }
            public string need_to_update { get; set; }
        }
        #endregion

        #region Verify Otp
        /// <summary>
        /// Pairs app_version and auth_code with the phone_id, phone_code, phone_number, user_role
        /// and os_type fields that reqSendOtp also has.
        /// </summary>
        public class reqVerifyOtp
        {
            public string app_version { get; set; }
            /// <summary>
            /// auth_code
            /// </summary>
            public string auth_code { get; set; }
            public string phone_id { get; set; }
            /// <summary>
            /// phone_code
            /// </summary>
            public string phone_code { get; set; }
            public string phone_number { get; set; }
            public int user_role { get; set; }
            public int os_type { get; set; }
        }
        public class respVerifyOtp
        {
            /// <summary>
            /// user_status
            /// 0 user not found
            /// 1 user exist
            /// "message": "Inactive account"
            ///"message": "You're not registered, please register first"
            ///"message": "Wrong phone or verification code"
            /// </summary>
            public int user_status { get; set; }
            public string message { get; set; }
            /// <summary>
            /// access_token and refresh_token share their names with the fields of
            /// respGetTokenFromRefreshToken, while token is a separate value, and any of them not
            /// sent stays null.
            /// </summary>
            public string access_token { get; set; }
            public string refresh_token { get; set; }
            public string token { get; set; }
        }
        #endregion

        #region Update and Verification Phone Number
        /// <summary>
        /// Holds every field of reqVerifyOtp, plus a token and a second code field,
        /// confirmation_code.
        /// </summary>
        public class reqUpdatePhoneAndVerify
        {
            public string token { get; set; }
            public string app_version { get; set; }
            /// <summary>
            /// auth_code
            /// </summary>
            public string auth_code { get; set; }
            public string phone_id { get; set; }
            public string phone_code { get; set; }
            public string phone_number { get; set; }
            public int user_role { get; set; }
            public int os_type { get; set; }
            public string confirmation_code { get; set; }
        }
        #endregion
        #region Send Otp Eclaims Home Delivery
        /// <summary>
        /// Takes a single user_phone string instead of the split code-and-number pair used above.
        /// </summary>
        public class reqSendOtpEClaims
        {
            public string user_phone { get; set; }
            public string order_id { get; set; }
        }
        public class respSendOtpEClaims
        {
            /// <summary>
            /// code is a string here.
            /// </summary>
            public string code { get; set; }
            public string message { get; set; }
        }
        #endregion
    }
}
