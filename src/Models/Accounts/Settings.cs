/*
 * Data classes for the settings reply (country and currency lists), token refresh, pharmacy
 * sign-up and working hours. respSettings groups the countries and currency lists with a message.
 * GetTokenFromRefreshToken only wraps respGetTokenFromRefreshToken under body. Working hours
 * appear twice with the same field names: WorkingHours holds the times as Int32 and
 * SaveWorkingHours holds them as strings. No class holds logic, and unset fields stay null or 0.
 */
using System;
using System.Collections.Generic;

namespace SelsaVel.Models.Accounts
{
    /// <summary>
    /// Flag-like fields such as status and show_insurance_company are ints, not bools, and are 0
    /// when unset.
    /// </summary>
    public class countries
    {
        public int id { get; set; }
        public string name { get; set; }
        public string country_code { get; set; }
        public int status { get; set; }
        public string phone_country_code { get; set; }
        public int digits_phone_number { get; set; }
        public int show_insurance_company { get; set; }
        public string default_currency { get; set; }
        public string currency_symbol { get; set; }
        public string flag { get; set; }
    }

    public class currency
    {
        public int id { get; set; }
        public string name { get; set; }
        public string symbol { get; set; }
    }

    public class respSettings
    {
        public List<countries> list_of_countries { get; set; }
        public List<currency> list_of_currency { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// Sends the same phone_id, phone_code and phone_number fields as the OTP requests, plus a
    /// refresh_token and an int os_type.
    /// </summary>
    public class reqGetTokenFromRefreshToken
    {
        public string phone_id { get; set; }
        public string phone_code { get; set; }
        public string phone_number { get; set; }
        public string refresh_token { get; set; }
        public int os_type { get; set; }

    }

    /// <summary>
    /// The token fields are reached only through body, which stays null if it is never set.
    /// </summary>
    public class GetTokenFromRefreshToken
    {
        public respGetTokenFromRefreshToken body { get; set; }
    }
    public class respGetTokenFromRefreshToken
    {
        /// <summary>
        /// user_status is a string here but an int in respVerifyOtp.
        /// </summary>
        public string user_status { get; set; }
        public string access_token { get; set; }
        public string refresh_token { get; set; }
    }
    #region Sign up
    /// <summary>
    /// Every field is a string, including latitude, longitude, avatar and the document fields such
    /// as license_of_pharmacy and cr_12; only user_role is numeric.
    /// </summary>
    public class ReqSignup
    {
        public string physical_address { get; set; }
        public string admin_name { get; set; }
        public string country_code { get; set; }
        public string email { get; set; }
        public string id_number { get; set; }
        public string latitude { get; set; }
        public string license_of_pharmacy { get; set; }
        public string longitude { get; set; }
        public string name_prefix { get; set; }
        public string business_permit { get; set; }
        public string pharmacy_name { get; set; }
        public string phone_code { get; set; }
        public string phone_number { get; set; }
        public string pin_certificate { get; set; }
        public string practice_certificate { get; set; }
        public Int32 user_role { get; set; }
        public string avatar { get; set; }
        public string tax_compliance { get; set; }
        public string cr_12 { get; set; }
    }

    /// <summary>
    /// Echoes most sign-up fields and adds messages, id, first_name, last_name, was_registered,
    /// user_status and online. pharmacy_name, phone_code, phone_number, practice_certificate,
    /// avatar, tax_compliance and cr_12 are not echoed.
    /// </summary>
    public class RespSignup
    {
        public List<string> messages { get; set; }
        public string physical_address { get; set; }
        public string admin_name { get; set; }
        public string country_code { get; set; }
        public string email { get; set; }
        public string id_number { get; set; }
        public string latitude { get; set; }
        public string license_of_pharmacy { get; set; }
        public string longitude { get; set; }
        public string name_prefix { get; set; }
        public string business_permit { get; set; }
        public string pin_certificate { get; set; }
        public Int32 user_role { get; set; }
        public string last_name { get; set; }
        public string first_name { get; set; }
        public string id { get; set; }
        /// <summary>
        /// was_registered is an Int32 here but a string in RespGetUserProfile. online is the
        /// reverse: a string here and an int there.
        /// </summary>
        public Int32 was_registered { get; set; }
        public string user_status { get; set; }
        public string online { get; set; }

    }
    #endregion
    #region  update Working Hours

    public class RespWorkingHours
    {
        /// <summary>
        /// Carries only a numeric code and no message text.
        /// </summary>
        public int code { get; set; }

        
    }
    public class ReqWorkingHours
    {
  
        /// <summary>
        /// Holds only a message string.
        /// </summary>
        public string message{ get; set; }


    }
    public class WorkingHours
    {
        /// <summary>
        /// The times are Int32 here, so this class can't hold text such as "13:30:00", which the
        /// string-typed SaveWorkingHours and workingHours can.
        /// </summary>
        public Int32 end_lunch { get; set; }
        public Int32 end_work { get; set; }
        public Int32 start_lunch { get; set; }
        public Int32 start_work { get; set; }
        public Int32 day_in_week { get; set; }
        public Int32 day_type { get; set; }
    }

    public class SaveWorkingHours
    {
        /// <summary>
        /// String times, in the same text form as the "09:00:00" values shown for workingHours.
        /// </summary>
        public string end_lunch { get; set; }
        public string end_work { get; set; }
        public string start_lunch { get; set; }
        public string start_work { get; set; }
        public Int32 day_in_week { get; set; }
        public Int32 day_type { get; set; }

    }
    #endregion


}
