/*
 * Claim calls built on ApiRequest.Send. Each method picks a path from APIs, sometimes appending an
 * id or a name, and sends the request with a token taken from the request, a parameter or
 * Globals._publicToken; once a refresh token is stored, ApiRequest uses Globals._publicToken
 * anyway. Most methods fold the error text into the answer's message, messages or msz field, so
 * callers test that field instead of catching exceptions. AccountService.StartSession calls
 * GetInsuranceList right after login to fill Globals._globalInsuranceList.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SelsaVel.Auxiliary.ApiName;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;

namespace SelsaVel.Sevices
{
    /// <summary>
    /// Claims: the claim and template lists, a claim's data, the add-claim wizard (patient search, patient images,
    /// medicines, the patient's OTP, the documents), doctors, clinics, ICD-10 codes and medicines.
    /// </summary>
    public class ClaimService
    {
        private APIs api = new APIs();
        private ApiRequest apiRequest = new ApiRequest();

        #region Claim list, view, edit and delete
        public async Task<respGetClaimList> GetClaimList(reqClaimList req)
        {
            // Filters go in the POST body rather than in the query string.
            respGetClaimList responseObj = apiRequest.Send<respGetClaimList>(HttpMethod.Post, api.getClaimListAPI, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<respGetClaimList> GetDraftClaimList(reqClaimList req)
        {
            // Templates come back in the same answer type as submitted claims, from their own
            // path.
            respGetClaimList responseObj = apiRequest.Send<respGetClaimList>(HttpMethod.Post, api.getDraftClaimListAPI, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<respGetClaim> GetClaimData(reqGetClaim req)
        {
            respGetClaim responseObj = apiRequest.Send<respGetClaim>(HttpMethod.Post, api.getClaimDataAPI, req, req.token, out string error);
            // A failure replaces messages with a one-item list holding the error text.
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<resEditClaims> EditClaimService(int claimId, string token)
        {
            // GET on the templates path with the id appended loads a drafted claim for editing;
            // DeleteDraftedClaimService sends DELETE to the same URL.
            resEditClaims responseObj = apiRequest.Send<resEditClaims>(HttpMethod.Get, api.draftClaimAPI + claimId, null, token, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        /// <summary>
        /// The answer as a JObject: callers read code (200 on success) and messages.
        /// </summary>
        public async Task<dynamic> DeleteDraftedClaimService(int claimId, string token)
        {
            // JObject has a parameterless constructor, so Send can hand back an empty JObject on
            // failure.
            JObject responseObj = apiRequest.Send<JObject>(HttpMethod.Delete, api.draftClaimAPI + claimId, null, token, out string error);
            if (error != null)
            {
                // A failure becomes code 0 with the error as the only message, so a caller testing
                // for 200 treats it as failed.
                return new JObject { ["code"] = 0, ["messages"] = new JArray(error) };
            }
            // A body of the JSON literal null deserializes to null, hence the empty JObject.
            responseObj = responseObj ?? new JObject();
            // An answer without a code counts as success; e.g. {} becomes {"code":200}, while a
            // code the backend sent is kept.
            if (responseObj["code"] == null)
            {
                responseObj["code"] = 200;
            }
            return responseObj;
        }
        #endregion

        #region Insurance
        public async Task<respInsuranceList> GetInsuranceList(reqInsuranceList req)
        {
            // Called with the caller's token; StartSession passes the fresh access token here.
            respInsuranceList responseObj = apiRequest.Send<respInsuranceList>(HttpMethod.Post, api.getInsuranceListAPI, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        /// <summary>
        /// name is "patient_insurance_company_md" (a patient with a user id) or "get_benefits_with_entity".
        /// </summary>
        public async Task<respInsuranceDetailCard> GetInsuranceForCard(reqInsuranceList req, string name)
        {
            // E.g. name "get_benefits_with_entity" posts to
            // "v3/insurance-card/get_benefits_with_entity".
            respInsuranceDetailCard responseObj = apiRequest.Send<respInsuranceDetailCard>(HttpMethod.Post, api.getInsuranceCardAPI + name, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }
        #endregion

        #region Patient
        public async Task<resGetPatientDataByMemberShipId> GetPatientDataByMemberShipId(reqGetPatientDataByMemberShipId req)
        {
            // Membership search and smart-card search share the request and answer types and
            // differ only in the path.
            resGetPatientDataByMemberShipId responseObj = apiRequest.Send<resGetPatientDataByMemberShipId>(HttpMethod.Post, api.searchPatientAPI, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<resGetPatientDataByMemberShipId> GetPatientDataBySmartCard(reqGetPatientDataByMemberShipId req)
        {
            resGetPatientDataByMemberShipId responseObj = apiRequest.Send<resGetPatientDataByMemberShipId>(HttpMethod.Post, api.searchPatientBySmartCardAPI, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<ResGetPatientImages> GetPatientImagesService(ReqGetPatientImages req)
        {
            // Reading and uploading patient images use the same path: POST here, PUT in
            // UploadUserImage.
            ResGetPatientImages responseObj = apiRequest.Send<ResGetPatientImages>(HttpMethod.Post, api.patientImagesAPI, req, Globals._publicToken, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<resUploadUserImages> UploadUserImage(reqUploadUserImages req)
        {
            resUploadUserImages responseObj = apiRequest.Send<resUploadUserImages>(HttpMethod.Put, api.patientImagesAPI, req, Globals._publicToken, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<ResSentNotificationToMobile> SentNotificationForImageService(ReqSentNotificationToMobile req)
        {
            // Uses Globals._publicToken rather than a token argument, like the other image calls.
            ResSentNotificationToMobile responseObj = apiRequest.Send<ResSentNotificationToMobile>(HttpMethod.Post, api.notifyPatientImageAPI, req, Globals._publicToken, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<resVerifyPhoneNumber> VerifyPhoneNumber(reqVerifyPhoneNumber req)
        {
            resVerifyPhoneNumber responseObj = apiRequest.Send<resVerifyPhoneNumber>(HttpMethod.Post, api.verifyPatientPhoneAPI, req, req.token, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<respVerifyOtp> UpdatePhoneNumberAndVerifyOtp(reqUpdatePhoneAndVerify req)
        {
            // A null req.token falls back to Globals._publicToken.
            respVerifyOtp responseObj = apiRequest.Send<respVerifyOtp>(HttpMethod.Put, api.updatePhoneAndVerifyAPI, req, req.token ?? Globals._publicToken, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }
        #endregion

        #region Add claim
        public async Task<ResAddClaimAtPatientInfo> AddPharmacyClaimApiServiceAtPatientInfo(reqAddClaimAtPatientInfo req)
        {
            // The patient-info step posts with Globals._publicToken; on failure, messages holds
            // only the error.
            ResAddClaimAtPatientInfo responseObj = apiRequest.Send<ResAddClaimAtPatientInfo>(HttpMethod.Post, api.addClaimPatientInfoAPI, req, Globals._publicToken, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<ResAddMedicinesWithDB> AddPharmacyClaimApiService(reqAddClaimSendOtp req, string draftedClaimId)
        {
            // PUT with the drafted claim id appended, e.g. "17" gives "v3/claims/medicines/17"; an
            // empty id leaves the bare "v3/claims/medicines/" path.
            ResAddMedicinesWithDB responseObj = apiRequest.Send<ResAddMedicinesWithDB>(HttpMethod.Put, api.addClaimMedicinesAPI + draftedClaimId, req, Globals._publicToken, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<resClaimVerifyOtp> VerifyClaimApiService(reqClaimVerifyOtp req, string token, string draftedId)
        {
            // The patient's OTP for the drafted claim is checked at verifyClaimOtpAPI plus
            // draftedId, with the token the caller passes.
            resClaimVerifyOtp responseObj = apiRequest.Send<resClaimVerifyOtp>(HttpMethod.Post, api.verifyClaimOtpAPI + draftedId, req, token, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        public async Task<resClaimUploadPrescription> uploadPrescriptionApiService(reqClaimUploadPrescription req, string token)
        {
            // Documents post to one fixed path, unlike the medicines and OTP steps, which append
            // the drafted id.
            resClaimUploadPrescription responseObj = apiRequest.Send<resClaimUploadPrescription>(HttpMethod.Post, api.uploadPrescriptionAPI, req, token, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }

        /// <summary>
        /// Callers do not wait for the answer.
        /// </summary>
        public async Task<object> DeleteClaimImageServices(reqdeleteClaimImage req, string token)
        {
            // The error is discarded: on failure the result is a plain new object(), and on
            // success whatever Json.NET makes of the body.
            return apiRequest.Send<object>(HttpMethod.Post, api.deleteClaimImageAPI, req, token, out string error);
        }
        #endregion

        #region Doctors, clinics and cities
        public async Task<resDoctorList> SearchProgressiveDoctorService(reqDoctorHospitalSearchList req)
        {
            // Doctor and clinic searches share the request type; each answer gets the error in its
            // message field.
            resDoctorList responseObj = apiRequest.Send<resDoctorList>(HttpMethod.Post, api.searchDoctorAPI, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<resClinicList> SearchProgressiveClinicService(reqDoctorHospitalSearchList req)
        {
            resClinicList responseObj = apiRequest.Send<resClinicList>(HttpMethod.Post, api.searchClinicAPI, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<resAddDoctor> AddDoctorService(reqAddDoctorOnDB req, string token)
        {
            resAddDoctor responseObj = apiRequest.Send<resAddDoctor>(HttpMethod.Post, api.addDoctorAPI, req, token, out string error);
            // These answers report errors in msz instead of message or messages.
            responseObj.msz = error ?? responseObj.msz;
            return responseObj;
        }

        public async Task<resAddClinic> AddClinicService(reqAddClinicOnDB req, string token)
        {
            resAddClinic responseObj = apiRequest.Send<resAddClinic>(HttpMethod.Post, api.addClinicAPI, req, token, out string error);
            responseObj.msz = error ?? responseObj.msz;
            return responseObj;
        }

        public async Task<respGetCities> GetCitiesBasedOnCountry(reqCities req)
        {
            // The error text is dropped, so a failure returns a default respGetCities.
            return apiRequest.Send<respGetCities>(HttpMethod.Post, api.getCitiesAPI, req, Globals._publicToken, out string error);
        }
        #endregion

        #region ICD-10 codes and medicines
        public async Task<resIDC10List> SearchICD10Service(reqIDC10List req)
        {
            // ICD-10 search uses req.token; the medicine search below uses Globals._publicToken
            // and a messages list.
            resIDC10List responseObj = apiRequest.Send<resIDC10List>(HttpMethod.Post, api.searchICD10API, req, req.token, out string error);
            responseObj.message = error ?? responseObj.message;
            return responseObj;
        }

        public async Task<resSearchMedicine> searchMedicineAPI(reqSearchMedicine req)
        {
            resSearchMedicine responseObj = apiRequest.Send<resSearchMedicine>(HttpMethod.Post, api.searchMedicineAPI, req, Globals._publicToken, out string error);
            responseObj.messages = ApiRequest.Messages(error, responseObj.messages);
            return responseObj;
        }
        #endregion
    }
}
