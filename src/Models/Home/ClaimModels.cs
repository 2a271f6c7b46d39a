/*
 * Request and response shapes for the claim endpoints, read and written with Newtonsoft.Json, so
 * each property name is the JSON field name as it stands. The regions follow a claim's steps:
 * loading a saved claim, listing claims, finding the patient, sending the medicines and the OTP,
 * verifying the OTP, uploading the prescription and claim images, and finding or adding a doctor
 * or clinic. Most values travel as strings, numbers and flags included. The AddClaim page fills
 * the requests and reads the answers.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SelsaVel.Models.Database;

namespace SelsaVel.Models.Home
{
    #region Get Claim
    /// <summary>
    /// Request to load one saved claim. AddClaim sets id to the drafted claim's id and
    /// is_draft_claim to "1".
    /// </summary>
    public class reqGetClaim
    {
        public string token { get; set; }
        public string id { get; set; }
        public string is_draft_claim { get; set; }
    }

    /// <summary>
    /// The patient a claim is for, who can be a dependant rather than the member who holds the
    /// policy. BindDataForEdit tells the two apart by comparing this entity_id with the claim's own
    /// entity_id.
    /// </summary>
    public class beneficiaryDetail
    {
        public string entity_id { get; set; }
        public string userId { get; set; }
        public string beneficiary_name { get; set; }
        public string gender { get; set; }
        public string date_of_birth { get; set; }
        public string employee_number { get; set; }
        public string policy_holder_name { get; set; }
        public string avatar { get; set; }
    }

    /// <summary>
    /// The image paths stored with a claim, kept as two lists: prescription images and claim form
    /// images.
    /// </summary>
    public class documents
    {
        public List<string> prescription { get; set; }
        public List<string> claim { get; set; }
    }
    #endregion

    #region Edit Claim
    /// <summary>
    /// Answer to an edit: the claim's document lists as they now stand, plus messages.
    /// </summary>
    public class resEditClaims
    {
        public documents documents { get; set; }
        public List<string> messages { get; set; }
    }
    #endregion

    #region Claim List
    /// <summary>
    /// Claim list query: limit and offset page through the list, and the other fields filter it.
    /// </summary>
    public class reqClaimList
    {
        public string token { get; set; }
        public int limit { get; set; }
        public int offset { get; set; }
        /// <summary>
        /// An int here, while ClaimListBody.status comes back as a string.
        /// </summary>
        public int status { get; set; }
        public int insurance_company_id { get; set; }
        public string claim_start_date { get; set; }
        public string claim_end_date { get; set; }
        public string search { get; set; }
        public string hospital_name { get; set; }
    }

    public class respGetClaimList
    {
        public List<ClaimListBody> body { get; set; }
        /// <summary>
        /// The count arrives as text, not as a number.
        /// </summary>
        public string count { get; set; }
        /// <summary>
        /// The insurers sent along with the list.
        /// </summary>
        public List<InsuranceComanyList> insurance_company_list { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// One row of the claim list.
    /// </summary>
    public class ClaimListBody
    {
        public string id { get; set; }
        public string status { get; set; }
        public int type_id { get; set; }
        public string hospital_name { get; set; }
        public string doctor_name { get; set; }

        /// <summary>
        /// The list's Visibility of the delete button, held as object so that the model loads where WPF is absent.
        /// </summary>
        [JsonIgnore]
        public object IsDeleteButtonVisible { get; set; }
    }

    public class InsuranceComanyList
    {
        public int id { get; set; }
        public string name { get; set; }
        public string country_id { get; set; }
        public string country_name { get; set; }
    }
    #endregion

    #region Patient Search
    /// <summary>
    /// Patient search by member number or by smart card. is_search_by_smartcard and
    /// for_policy_holder are string flags, not bools.
    /// </summary>
    public class reqGetPatientDataByMemberShipId
    {
        public string token { get; set; }
        public string search { get; set; }
        public int insurance_company_id { get; set; }
        public string for_policy_holder { get; set; }
        public string is_search_by_smartcard { get; set; }
        public string smartcard_provider_name { get; set; }
    }

    public class resGetPatientDataByMemberShipId
    {
        /// <summary>
        /// A list, because one search can return more than one patient.
        /// </summary>
        public List<GetPatientDataByMemberShipId> body { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// A patient (principal or dependant) found by member number or smart card.
    /// </summary>
    public class ListDependantPatient
    {
        public string user_id { get; set; }
        public string entity_id { get; set; }
        public string beneficiary_name { get; set; }
        public string dob { get; set; }
        public string sex { get; set; }
        public string phone { get; set; }
        /// <summary>
        /// The principal member's phone, kept apart from the patient's own phone.
        /// </summary>
        public string principle_phone { get; set; }
        /// <summary>
        /// String flag telling whether this record is the principal member.
        /// </summary>
        public string is_principle { get; set; }
        public string ent_dep_parent_on_policy { get; set; }
        public string policy_holder_name { get; set; }
        public string employee_number { get; set; }
        public string insurance_company_name { get; set; }
        /// <summary>
        /// Front and back of the patient's photo ID.
        /// </summary>
        public string photo_id_number_frontend { get; set; }
        public string photo_id_number_backend { get; set; }
    }

    /// <summary>
    /// The same record as ListDependantPatient, under the name the search answer uses.
    /// </summary>
    public class GetPatientDataByMemberShipId : ListDependantPatient
    {
    }
    #endregion

    #region Add Medicines and Send Otp
    /// <summary>
    /// The claim's medical details and medicine lines, sent to save a draft and send the OTP.
    /// amount and private_practice are strings.
    /// </summary>
    public class reqAddClaimSendOtp
    {
        public string amount { get; set; }
        public string doctor_id { get; set; }
        public string private_practice { get; set; }
        public string hospital_id { get; set; }
        public string os_type { get; set; }
        public string primary_diagnosis_icd10_code { get; set; }
        public string icd10_code { get; set; }
        public string icd10_code_description { get; set; }
        public string phone_id { get; set; }
        public string employee_number { get; set; }
        public List<reqDrugsSave> drugs { get; set; }
        /// <summary>
        /// Ids of medicines taken off the claim since it was last saved.
        /// </summary>
        public List<string> removedDrugIds { get; set; }
    }

    /// <summary>
    /// One medicine line. form, food_instruction and frequency are strings; on a claim read back,
    /// BindDataForEdit maps their codes through the Enums types.
    /// </summary>
    public class reqDrugsSave
    {
        public string type { get; set; }
        public string drug_id { get; set; }
        public string drug_name { get; set; }
        public string dosage { get; set; }
        public string price { get; set; }
        public string pharmacy_quantity { get; set; }
        public string duration { get; set; }
        public string form { get; set; }
        public string food_instruction { get; set; }
        public string frequency { get; set; }
        public string supplying_frequency { get; set; }
        /// <summary>
        /// On a claim read back, BindDataForEdit shows 14, 28 and 30 as "2 weeks", "4 weeks" and
        /// "30 days"; any other value is shown as "One time".
        /// </summary>
        public string repetition_cycle { get; set; }
    }

    /// <summary>
    /// Answer to the save: drafted_claim_id is the id the later steps use. When is_price_updated is
    /// set, drugs_new_prices holds the new prices. phone_code and phone_number are the number the
    /// code went to.
    /// </summary>
    public class ResAddMedicinesWithDB
    {
        public string drafted_claim_id { get; set; }
        public string type_id { get; set; }
        public bool is_price_updated { get; set; }
        public List<addMeedicineList> drugs_new_prices { get; set; }
        public string phone_code { get; set; }
        public string phone_number { get; set; }
        public List<string> messages { get; set; }
    }
    #endregion

    #region Verify Claim Otp
    /// <summary>
    /// auth_code is the code the patient received; AddClaim's prompt asks for 4 digits.
    /// </summary>
    public class reqClaimVerifyOtp
    {
        public string auth_code { get; set; }
        public string patient_name { get; set; }
        public string gender { get; set; }
        public string dob { get; set; }
        public string full_phone_number { get; set; }
        public string phone_id { get; set; }
    }

    /// <summary>
    /// code is a string status, like the other answers' codes.
    /// </summary>
    public class resClaimVerifyOtp
    {
        public string code { get; set; }
        public List<string> messages { get; set; }
    }
    #endregion

    #region Upload Prescription
    /// <summary>
    /// claim_arr and prescription_arr list the uploaded image paths for the claim form and the
    /// prescription; submit_type is the only int here.
    /// </summary>
    public class reqClaimUploadPrescription
    {
        public string claim_id { get; set; }
        public int submit_type { get; set; }
        public string type_id { get; set; }
        public List<string> claim_arr { get; set; }
        public List<string> prescription_arr { get; set; }
    }

    /// <summary>
    /// The upload answer can carry both the draft's id and the final claim id.
    /// </summary>
    public class resClaimUploadPrescription
    {
        public string drafted_claim_id { get; set; }
        public string final_claim_id { get; set; }
        public List<string> messages { get; set; }
    }

    /// <summary>
    /// Removes one stored image from a claim by its path.
    /// </summary>
    public class reqdeleteClaimImage
    {
        public string claim_id { get; set; }
        public string image_path { get; set; }
    }
    #endregion

    #region Doctor and Clinic Search
    /// <summary>
    /// One search request shape, shared by the doctor and clinic searches.
    /// </summary>
    public class reqDoctorHospitalSearchList
    {
        public string token { get; set; }
        public string search { get; set; }
    }

    public class resClinicList
    {
        public List<resHospitalProgressiveSearch> body { get; set; }
        public string message { get; set; }
    }

    public class resDoctorList
    {
        public List<resDoctorProgressiveSearch> body { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// One clinic suggestion: text is what the list shows.
    /// </summary>
    public class resHospitalProgressiveSearch
    {
        public string id { get; set; }
        public string text { get; set; }
        public string phone { get; set; }
    }

    /// <summary>
    /// One doctor suggestion, with the phone split into code and number.
    /// </summary>
    public class resDoctorProgressiveSearch
    {
        public string id { get; set; }
        public string text { get; set; }
        public string phone_code { get; set; }
        public string phone_number { get; set; }
    }
    #endregion

    #region Add Doctor and Clinic
    /// <summary>
    /// New clinic: city_id is an int, while the phone is split into code and number.
    /// </summary>
    public class reqAddClinicOnDB
    {
        public string hospital_name { get; set; }
        public string address { get; set; }
        public string country { get; set; }
        public int city_id { get; set; }
        public string phone_code { get; set; }
        public string phone_number { get; set; }
    }

    public class reqAddDoctorOnDB
    {
        public string name_prefix { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string country { get; set; }
        public int city_id { get; set; }
        public string phone_code { get; set; }
        public string phone_number { get; set; }
    }

    /// <summary>
    /// Shared body of the add-clinic and add-doctor answers: the new record's id and a message.
    /// </summary>
    public class resAddDoctorClinicBody
    {
        public string id { get; set; }
        public string msg { get; set; }
    }

    /// <summary>
    /// The answer's message field is named msz, not message.
    /// </summary>
    public class resAddClinic
    {
        public resAddDoctorClinicBody body { get; set; }
        public string msz { get; set; }
    }

    public class resAddDoctor
    {
        public resAddDoctorClinicBody body { get; set; }
        public string msz { get; set; }
    }
    #endregion
}
