/*
 * Route fragments that ApiRequest.Send appends straight to the configured endpoint. AccountService
 * and ClaimService each create an instance and read the properties, sometimes adding an id, a name
 * or a query string. A fragment ending in "/" expects its caller to append the last segment, so
 * dropping or doubling that slash changes the URL the request goes to. The properties are
 * get-only, so the paths stay fixed for the life of the process.
 */
namespace SelsaVel.Auxiliary.ApiName
{
    /// <summary>
    /// Backend paths, relative to the apiEndPoint of App.config (which ends with "/").
    /// </summary>
    public class APIs
    {
        #region Account
        /// <summary>
        /// First call of the login sequence in AccountService: SendOtp, then VerifyOtp on the next
        /// path, then StartSession.
        /// </summary>
        public string sendOtpAPI { get; } = "v3/auth/send-otp";
        public string verifyOtpAPI { get; } = "v3/auth/verify-otp";
        public string signupAPI { get; } = "v3/auth/signup";
        public string putRefreshTokenAPI { get; } = "v3/auth/refresh-token";
        public string getSettingsAPI { get; } = "v3/settings";
        /// <summary>
        /// GetSearchCities adds "?search=...&amp;country_code=...&amp;country_id=..." to this path,
        /// so it must not carry a query string of its own.
        /// </summary>
        public string getSearchCitiesAPI { get; } = "v3/cities/search";
        public string getCitiesAPI { get; } = "v3/cities";
        public string setCityAPI { get; } = "v3/profile/city";
        public string uploadImageAPI { get; } = "v3/upload/image";
        public string uploadDocumentAPI { get; } = "v3/upload/document";
        public string updatePhoneAndVerifyAPI { get; } = "v3/profile/phone";
        public string getUserProfileAPI { get; } = "v3/profile";
        /// <summary>
        /// Ends with "/" like the fragments below that take an appended segment.
        /// </summary>
        public string getWorkTimeAPI { get; } = "v3/work-time/";
        #endregion

        #region Home
        public string getDashBoardAPI { get; } = "v3/dashboard";
        public string getTemplateClaimsCount { get; } = "v3/claims/template-count";
        public string getDataBaseAPI { get; } = "v3/database";
        public string getMedicineDataBaseAPI { get; } = "v3/database/medicines";
        #endregion

        #region Claims
        public string getClaimListAPI { get; } = "v3/claims/list";
        public string getDraftClaimListAPI { get; } = "v3/claims/templates/list";
        public string getClaimDataAPI { get; } = "v3/claims/detail";
        /// <summary>
        /// One path for two methods: EditClaimService sends GET and DeleteDraftedClaimService sends
        /// DELETE to it with the claim id appended, e.g. claim 42 gives "v3/claims/templates/42".
        /// </summary>
        public string draftClaimAPI { get; } = "v3/claims/templates/";
        public string getInsuranceListAPI { get; } = "v3/insurance-companies";
        /// <summary>
        /// GetInsuranceForCard appends its name argument, giving for example
        /// "v3/insurance-card/get_benefits_with_entity".
        /// </summary>
        public string getInsuranceCardAPI { get; } = "v3/insurance-card/";
        public string searchPatientAPI { get; } = "v3/patients/search";
        public string searchPatientBySmartCardAPI { get; } = "v3/patients/smart-card";
        /// <summary>
        /// GetPatientImagesService reads images with POST and UploadUserImage stores them with PUT,
        /// both on this path.
        /// </summary>
        public string patientImagesAPI { get; } = "v3/patients/images";
        public string notifyPatientImageAPI { get; } = "v3/patients/images/notify";
        public string verifyPatientPhoneAPI { get; } = "v3/patients/verify-phone";
        public string searchMedicineAPI { get; } = "v3/medicines/search";
        public string searchICD10API { get; } = "v3/icd10/search";
        public string addClaimPatientInfoAPI { get; } = "v3/claims/patient-info";
        /// <summary>
        /// The drafted claim id is appended here for the medicines step and, on the next path, for
        /// the claim's OTP check.
        /// </summary>
        public string addClaimMedicinesAPI { get; } = "v3/claims/medicines/";
        public string verifyClaimOtpAPI { get; } = "v3/claims/verify-otp/";
        public string uploadPrescriptionAPI { get; } = "v3/claims/documents";
        public string deleteClaimImageAPI { get; } = "v3/claims/documents/delete";
        public string addDoctorAPI { get; } = "v3/doctors";
        public string addClinicAPI { get; } = "v3/clinics";
        public string searchDoctorAPI { get; } = "v3/doctors/search";
        public string searchClinicAPI { get; } = "v3/clinics/search";
        #endregion

        #region Subscription
        public string getPharmacyPlatformAccessData { get; } = "v3/subscriptions/platform";
        public string getPharmacyInsurancesAccessData { get; } = "v3/subscriptions/insurances";
        public string paySubscriptionFeesusingMPesa { get; } = "v3/subscriptions/mpesa";
        public string getMPesaPaymentStatus { get; } = "v3/subscriptions/mpesa-status";
        #endregion
    }
}
