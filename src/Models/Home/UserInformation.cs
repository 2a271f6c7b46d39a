/*
 * Data classes for login information, reading and updating the user profile, and provider working
 * hours. RespGetUserProfile's fields follow the keys listed in its doc comment.
 * ReqUpdateUserProfile repeats those fields, but with a messages list in place of the single
 * message. resGetWorkTime wraps workingHours entries and a messages list, in the shape of the
 * sample reply in the comment above it, and errorRes keeps only the messages list.
 * respLoginInformation and userProfile have no members.
 */
using System;
using System.Collections.Generic;

namespace SelsaVel.Models.Home
{
    #region Login Information
    public class reqLoginInformation
    {
        /// <summary>
        /// Only a token is sent.
        /// </summary>
        public string token { get; set; }
    }
    public class respLoginInformation 
    { }
    #endregion

    #region Get Profile
    public class userProfile
    {
    }
    public class RespGetUserProfile
    {
        /// <summary>
        /// "message": "string",
        /// "id": 0,
        /// "avatar": "string",
        /// "email": "string",
        /// "phone_code": "string",
        /// "phone_number": "string",
        /// "online": 0,
        /// "latitude": "string",
        /// "longitude": "string",
        /// "user_status": "string",
        /// "country_code": "string",
        /// "is_dob_confirmed": "string",
        /// "country_id": "string",
        /// "country_name": "string",
        /// "was_registered": "string",
        /// "city_id": "string",
        /// "city_name": "string",
        /// "role_name": "string",
        /// "os_type": "string",
        /// "app_version": "string",
        /// "admin_name": "string",
        /// "business_permit": "string",
        /// "id_number": "string",
        /// "license_of_pharmacy": "string",
        /// "name_prefix": "string",
        /// "pharmacy_name": "string",
        /// "physical_address": "string",
        /// "pin_certificate": "string",
        /// "practice_certificate": "string",
        /// "sex": "string",
        /// "tax_compliance": "string",
        /// "cr_12": "string"
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// id and online are ints, and every other profile field is a string, including
        /// is_dob_confirmed, was_registered and country_id.
        /// </summary>
        public int id { get; set; }
        public string avatar { get; set; }
        public string email { get; set; }
        public string phone_code { get; set; }
        public string phone_number { get; set; }
        public int online { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string user_status { get; set; }
        public string country_code { get; set; }
        public string is_dob_confirmed { get; set; }
        public string country_id { get; set; }
        public string country_name { get; set; }
        public string was_registered { get; set; }
        public string city_id { get; set; }
        public string city_name { get; set; }
        public string role_name { get; set; }
        public string os_type { get; set; }
        public string app_version { get; set; }
        public string admin_name { get; set; }
        public string business_permit { get; set; }
        public string id_number { get; set; }
        public string license_of_pharmacy { get; set; }
        public string name_prefix { get; set; }
        public string pharmacy_name { get; set; }
        public string physical_address { get; set; }
        public string pin_certificate { get; set; }
        public string practice_certificate { get; set; }
        public string sex { get; set; }
        public string tax_compliance { get; set; }
        public string cr_12 { get; set; }
    }
    #endregion

    #region Update Profile
    public class ReqUpdateUserProfile
    {
        /// <summary>
        /// A list here, where RespGetUserProfile has a single message string.
        /// </summary>
        public List<string> messages { get; set; }
        /// <summary>
        /// Int32 is the same type as int, so id and online match RespGetUserProfile's types.
        /// </summary>
        public Int32 id { get; set; }
        public string avatar { get; set; }
        public string email { get; set; }
        public string phone_code { get; set; }
        public string phone_number { get; set; }
        public Int32 online { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string user_status { get; set; }
        public string country_code { get; set; }
        public string is_dob_confirmed { get; set; }
        public string country_id { get; set; }
        public string country_name { get; set; }
        public string was_registered { get; set; }
        public string city_id { get; set; }
        public string city_name { get; set; }
        public string role_name { get; set; }
        public string os_type { get; set; }
        public string app_version { get; set; }
        public string admin_name { get; set; }
        public string business_permit { get; set; }
        public string id_number { get; set; }
        public string license_of_pharmacy { get; set; }
        public string name_prefix { get; set; }
        public string pharmacy_name { get; set; }
        public string physical_address { get; set; }
        public string pin_certificate { get; set; }
        public string practice_certificate { get; set; }
        public string sex { get; set; }
        public string tax_compliance { get; set; }
        public string cr_12 { get; set; }
    }
    #endregion

    #region Get Provider Working Time
    //{"body":[{"end_lunch":"13:30:00","end_work":"18:00:00","start_lunch":"12:30:00","start_work":"09:00:00","day_in_week":1,"day_type":1}],"messages":["Success"]}

    public class resGetWorkTime
    {
      
        /// <summary>
        /// Each object in the sample reply becomes one workingHours: "09:00:00" lands in start_work
        /// as text, and day_in_week 1 lands in an int.
        /// </summary>
        public List<workingHours> body { get; set; }
        public List<string> messages { get; set; }
    }
    public class errorRes
    {
        /// <summary>
        /// The shape of a reply whose only content is a messages list, with no body.
        /// </summary>
        public List<string> messages { get; set; }
    }
    public class workingHours
    {
        /// <summary>
        /// The times are strings such as "12:30:00", while the Accounts WorkingHours class uses the
        /// same names as Int32.
        /// </summary>
        public string end_lunch { get; set; }
        public string end_work { get; set; }
        public string start_lunch { get; set; }
        public string start_work { get; set; }
        /// <summary>
        /// day_in_week and day_type stay 0 if no value is set.
        /// </summary>
        public int day_in_week { get; set; }
        public int day_type { get; set; }

    }
    #endregion
}
