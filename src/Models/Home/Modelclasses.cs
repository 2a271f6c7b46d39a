/*
 * Holds the data shapes for claims, patient phone checks, ICD-10 lookups, patient images, medicine
 * search, dashboard totals and insurance lists, almost all as settable properties whose values are
 * strings, even amounts, flags and dates. MedicineDetails is the one type that computes a value: a
 * row total from its text price and quantity. Common switches the visible windows between those
 * tagged "main_window" and "home_window" on the UI thread. Globals keeps static values, such as
 * tokens, phone data, the user id and the insurance list, that any code in the process can read
 * and overwrite.
 */
using SelsaVel.Models.Database;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace SelsaVel.Models.Home
{
    /// <summary>
    /// Claim record combining patient, doctor, insurer, hospital, diagnosis and medicine rows;
    /// every scalar is a string, so values such as consultation_fee or pharmacy_claim_amount need
    /// parsing before any arithmetic.
    /// </summary>
    public class respGetClaim
    {

        public string id {get;set;}

        public string form_step {get;set;}

        public string doctor_name {get;set;}

        public string doctor_phone {get;set;}

        public string user_name {get;set;}

        public string user_gender {get;set;}

        public string user_phone {get;set;}

        public List<MedicineDetails> medicine_information {get;set;}

        public beneficiaryDetail beneficiary {get;set;}

        public documents documents {get;set;}

        public string doctor_id {get;set;}

        public string user_id {get;set;}

        public string user_avatar {get;set;}

        public string user_date_birth {get;set;}

        public string insurance_company_id {get;set;}

        public string insurance_name {get;set;}

        public string insurance_avatar {get;set;}

        public string insurance_country_id {get;set;}

        public string policy_id {get;set;}

        public string claim_date {get;set;}


        public List<string> messages {get;set;}

        public string icd10_code {get;set;}

        public string icd10_code_description {get;set;}

        public string hospital_id {get;set;}

        public string hospital_name {get;set;}

        public string phone_list {get;set;}

        public string entity_id {get;set;}
        public string consultation_fee { get; set; }
        public string consultation_procedure_code { get; set; }
        public string pharmacy_claim_amount { get; set; }

        public string private_practice { get; set;}

        /// <summary>
        /// Phones appear both whole (doctor_phone, user_phone) and split into code and number;
        /// nothing in this class keeps the two forms consistent.
        /// </summary>
        public string doctor_phone_code { get; set; }
        public string doctor_phone_number { get; set; }


        public string user_phone_code { get; set; }
        public string user_phone_number { get; set; }

        /// <summary>
        /// These card flags are strings rather than bools, so their meaning rests on the exact text
        /// stored in them.
        /// </summary>
        public string is_smart_used { get; set; }
        public string is_smart_card { get; set; }
        public string is_insurance_card { get; set; }

        public string type_id { get; set; }







    }

    /// <summary>
    /// One medicine row of a claim; price and quantity stay as text and are turned into numbers
    /// only when total_price is read.
    /// </summary>
    public class MedicineDetails
    {
        public string pharmacy_dosage { get; set; }

        /// <summary>
        /// An int, unlike the other fields, so it reads as 0 when never set.
        /// </summary>
        public int index { get; set; }

        public string drug_name { get; set; }

        public string dosage { get; set; }

        public string price { get; set; }

        public string frequency { get; set; }

        public string duration { get; set; }

        public string food_instruction { get; set; }

        public string form { get; set; }

        public string drug_id { get; set; }

        public string quantity { get; set; }

        public string supplying_frequency { get; set; }

        public string repetition_cycle { get; set; }

        public string drugs_availability { get; set; }

        /// <summary>The row's total in the claim views: price × quantity.</summary>
        public string total_price => Convert.ToString(parseAmount(price) * parseAmount(quantity));

        /// <summary>
        /// Turns price or quantity text into a number for total_price, returning 0 when neither
        /// culture can read it. For example, price "2.5" and quantity "4" give 10; with an empty or
        /// null price the total becomes "0". Convert.ToString formats the product with the current
        /// culture, so 12.5 shows as "12,5" where the comma is the decimal mark.
        /// </summary>
        private static double parseAmount(string value)
        {
            // Invariant culture first, so a dot-decimal value such as "2.5" reads the same on any
            // machine; AllowThousands is not in NumberStyles.Float, so "2,5" fails here.
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
                return result;
            // Fallback for text written in the machine's own format, such as "2,5" under a
            // comma-decimal culture; anything still unreadable counts as 0.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result) ? result : 0;
        }
    }


    public class imagesName {
        
        public string images { get; set; }

    }


    #region Verify Patient Phone Number

    // Verify Patient Phone Number

    public class reqVerifyPhoneNumber
    {
        public string token { get; set; }
        public string full_phone_number { get; set; }
        public string entity_id { get; set; }

        /// <summary>
        /// A string flag, not a bool, like most flags in this file.
        /// </summary>
        public string check_phone_existance { get; set; }

        public string insurance_company_id { get; set; }
    }



    public class resVerifyPhoneNumber
    {
        public string code { get; set; }

        public string phoneNumber { get; set; }

        public List<string> messages { get; set; }
    }

    #endregion

    #region ICD10 Lits
    /// <summary>
    /// One page of ICD-10 results, each a code with its description.
    /// </summary>
    public class resIDC10List
    {
        public List<resICD10ProgressiveSearch> body { get; set;}
        public string message { get; set; }
    }

    public class resICD10ProgressiveSearch
    {
        public string code { get; set; }

        public string code_description { get; set; }
    }


    public class reqIDC10List
    {
     public string code { get; set; }
        public string token { get; set; }
        public string insurance_company_id { get; set; }

        /// <summary>
        /// Paging window for the ICD-10 list; both are ints and stay 0 when the caller does not set
        /// them.
        /// </summary>
        public int offset { get; set; }

        public int limit { get; set; }
    }




  
    #endregion


    #region Upload User Images Signup
    /// <summary>
    /// Carries the same four image fields as GetPatientImages and reqPatientClaimImageUpload, plus
    /// the ids that say whose images they are.
    /// </summary>
    public class reqUploadUserImages
    {
        public string user_id { get; set; }


        public string insurance_company_id { get; set; }
        public string entity_id { get; set; }




        public string insurance_company_member_card { get; set; }

        public string insurance_company_selfie { get; set; }

        public string photo_id_number_backend { get; set; }

        public string photo_id_number_frontend { get; set; }
    }


    public class resUploadUserImages
    {
        public List<string> messages { get; set; }

    }

    #endregion


    #region Add Claim at Patientinfo VC
    public class reqAddClaimAtPatientInfo
    {
        public string is_search_by_smartcard { get; set; }

        public string user_id { get; set; }

        public string entity_id { get; set; }

        /// <summary>
        /// Unlike most classes here, insurance_company_id is an int and claim_date a DateTime; an
        /// unset claim_date is DateTime.MinValue.
        /// </summary>
        public int insurance_company_id { get; set; }

        public DateTime claim_date { get; set; }

        public string patient_name { get; set; }

        public string gender { get; set; }

        public string dob { get; set; }

        public string full_phone_number { get; set; }
        public string os_type { get; set; }
        public string phone_id { get; set; }


        public string form_step { get; set; }

        public string beneficiary_id { get; set; }



        public string employee_number { get; set; }








    }

    public class ResAddClaimAtPatientInfo
    {

        public string user_id { get; set; }


        public string drafted_claim_id { get; set; }

        public string phone_code { get; set; }

        public string phone_number { get; set; }
       

        public List<string> messages { get; set; }

        /// <summary>
        /// Medicine rows of type addMeedicineList returned alongside the drafted claim id.
        /// </summary>
        public List<addMeedicineList> drugs_new_prices { get; set; }




    }

    #endregion



    #region Patient Claim Details

    public class ReqGetPatientImages
    {
        public string user_id { get; set; }
        public string entity_id { get; set; }

        public string insurance_company_id { get; set; }
    }

    public class ResGetPatientImages
    {
        public GetPatientImages body { get; set; }

        public List<string> messages { get; set; }
    }

    public class GetPatientImages
    {
        public string insurance_company_member_card { get; set; }
        public string insurance_company_selfie { get; set; }
        public string photo_id_number_backend { get; set; }
        public string photo_id_number_frontend { get; set; }
    }

    #endregion

    #region Send Notification To Patient
    /// <summary>
    /// Both values are strings, including the claim id.
    /// </summary>
    public class ReqSentNotificationToMobile
    {
        public string claim_id { get; set; }

        public string image_type { get; set; }
    }

    public class ResSentNotificationToMobile
    {
        public List<string> messages { get; set; }
    }


    #region Patient Claim
    public class reqPatientClaimImageUpload
    {
        public string insurance_company_member_card { get; set; }

        public string insurance_company_selfie { get; set; }

        public string photo_id_number_backend { get; set; }

        public string photo_id_number_frontend { get; set; }
    }
    





    #endregion
    #endregion




    #region searchMedicine

    public class reqSearchMedicine {
        public string search { get; set; }
    }

    public class resSearchMedicine {
        public List<string> body { get; set; }

        public List<string> messages { get; set; }


    }

    public class Common
        {


        /// <summary>
        /// The session has ended (an auth error or a logout): back to the login window, the home window closes.
        /// </summary>
        public void openMainWindow()
        {
            // Dispatcher.Invoke runs the switch on the UI thread and waits for it, so this method
            // can be called from a background thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Copied to a list first, because closing a window changes
                // Application.Current.Windows while the loop below walks it.
                List<Window> windows = Application.Current.Windows.OfType<Window>().ToList();
                // A login window is created only if none tagged "main_window" is open, so repeated
                // calls do not stack several of them; windows with a null Tag never match.
                if (!windows.Any(window => window.Tag?.ToString() == "main_window"))
                {
                    // The login window opens before the home windows close, so at least one window
                    // stays open throughout the switch.
                    Application.Current.MainWindow = new MainWindow();
                    Application.Current.MainWindow.Show();
                }
                foreach (Window window in windows.Where(window => window.Tag?.ToString() == "home_window"))
                {
                    window.Close();
                }
            });
        }

        /// <summary>
        /// Logged in: the login window closes and the home window becomes the main one.
        /// </summary>
        public void closeMainWindow()
        {
            // Same UI-thread rule as openMainWindow.
            Application.Current.Dispatcher.Invoke(() =>
            {
                List<Window> windows = Application.Current.Windows.OfType<Window>().ToList();
                // MainWindow moves to the first window tagged "home_window" before the login
                // windows close; when no such window exists, the current MainWindow stays
                // assigned.
                Application.Current.MainWindow = windows.FirstOrDefault(window => window.Tag?.ToString() == "home_window") ?? Application.Current.MainWindow;
                foreach (Window window in windows.Where(window => window.Tag?.ToString() == "main_window"))
                {
                    window.Close();
                }
            });
        }

    }
        
    #endregion
    #region errorResponse

    public class errorResponse {
        public List<string> messages { get; set; }

    }

    #endregion
    #region Dashboard Data

    public class dashboardDataInBody {
        public string total_claims { get; set; }
        public string accepted_claims { get; set; }
        /// <summary>
        /// Six counters default to "0", but total_claims and accepted_claims have no default and
        /// stay null unless set.
        /// </summary>
        public string review_claims { get; set; } = "0";
        public string decline_claims { get; set; } = "0";
        public string total_claims_amount { get; set; } = "0";
        public string accepted_claims_amount { get; set; } = "0";
        public string review_claims_amount { get; set; } = "0";
        public string decline_claims_amount { get; set; } = "0";
    }



    public class respGetDashboardData {
        public string message { get; set; }
        public dashboardDataInBody body { get; set; }
    }


    /// <summary>
    /// Static values shared by all code in the process; each keeps its last assigned value until
    /// overwritten, and strings and the list start as null.
    /// </summary>
    public static class Globals {

 
        public static string _publicToken { get; set; }
        public static string _phone_id { get; set; }
        public static string _phone_code { get; set; }
        public static string _country_id { get; set; }
        public static string _country_code { get; set; }
        public static string _phone_number { get; set; }
        public static string _refresh_token { get; set; }

        public static int _os_type { get; set; }

        /// <summary>
        /// Reads as DateTime.MinValue until assigned.
        /// </summary>
        public static DateTime _token_Time { get; set; }

        public static int _user_id { get; set; }


        /// <summary>
        /// Null until some caller assigns a list, so readers get null before then.
        /// </summary>
        public static List<InsuranceComapny> _globalInsuranceList { get; set; }

        public static bool _redDotStatus { get; set; }
        public static string _currencyText { get; set; }

    }
    #endregion

    #region DONT DELETE


    class Insurance {

    }

    public class InsuranceComapny {
        public int id { get; set; }
        public string name { get; set; }
        public string birthday { get; set; }
        public string avatar { get; set; }
        public string integ_app_code { get; set; }

        public string is_insurance_card { get; set; }
        public string is_smart_card { get; set; }

        public string insurance_card_image { get; set; }
        public string smart_card_image { get; set; }

        /// <summary>
        /// The only bool in this class; it starts false and is not part of the id, name and card
        /// fields around it.
        /// </summary>
        public bool IsEnabledItem { get; set; }



    }



    public class respInsuranceListForCreateClaim {
        
        public List<InsuranceComapny> body { get; set; }
        public string message { get; set; }


    }




    /// <summary>
    /// Same shape as respInsuranceListForCreateClaim: a list of InsuranceComapny in body plus a
    /// message.
    /// </summary>
    public class respInsuranceList
    {
       public List<InsuranceComapny> body { get; set; }
        public string message { get; set; }

    }


    public class reqInsuranceList {
         public string token { get; set; }
        public string user_Id  { get; set; }
        public string entity_id { get; set; }
        
    }

    #endregion InsuranceList


    #region InsuranceDetailCard

    public class respInsuranceDetailCard {
        public List<InsuranceDetailCard> body { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// Policy card data: amount and policy_status are text, while id is an int.
    /// </summary>
    public class InsuranceDetailCard {
        public List<InsuranceBenefits> benefits { get; set; }
        public string amount { get; set; }
        public int id { get; set; }
        public string insurance_company_member_card { get; set; }
        public string insurance_company_selfie { get; set; }
        public string policy_status { get; set; }
    }

    public class InsuranceBenefits {
        public string name { get; set; }
        public string amount { get; set; }
        /// <summary>
        /// Benefit status is an int, unlike the string flags elsewhere in this file.
        /// </summary>
        public int status { get; set; }
    }

    #endregion
}
