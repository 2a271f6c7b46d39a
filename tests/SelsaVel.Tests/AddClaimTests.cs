/*
 * Drives the claim calls against the ApiServer fixture step by step. SavePatient finds the member,
 * checks the phone and creates a draft, and every later step is keyed on the draft id it returns.
 * SaveMedicine adds one drug to that draft, VerifyOtp checks a code read from the fixture server,
 * and SaveDocuments saves or submits uploaded images. Other tests fill the local Drugs table
 * through DatabaseSyncService.SaveDrugsList and query it, including through the DrugsFTS full-text
 * table. The constructor logs in and creates the database before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// Creating and amending a claim, as the AddClaim page calls ClaimService, AccountService, DatabaseSyncService and
    /// the local database, against the ApiServer.
    /// </summary>
    public class AddClaimTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// Kept so that tests can read the OTP the server issued for a phone through
        /// api.Server.OtpFor.
        /// </summary>
        private readonly ApiServerFixture api;
        /// <summary>
        /// profile.id is the user id that drugs are stored under in the local database.
        /// </summary>
        private readonly RespGetUserProfile profile;
        private readonly ClaimService service = new ClaimService();

        public AddClaimTests(ApiServerFixture api)
        {
            this.api = api;
            profile = api.Login();
            // Runs before every test because the drug tests read and write the local Drugs and
            // DrugsFTS tables.
            SQLiteDBContext.CreateDatabase();
        }

        /// <summary>
        /// With is_search_by_smartcard "0", the text is searched as a member number rather than a
        /// smart card, so the provider name is left empty.
        /// </summary>
        private static reqGetPatientDataByMemberShipId Search(int insurer, string memberNumber) =>
            new reqGetPatientDataByMemberShipId { token = Globals._publicToken, search = memberNumber, is_search_by_smartcard = "0", smartcard_provider_name = "", insurance_company_id = insurer };

        /// <summary>
        /// The patient step: the member found, the phone checked, the draft created (btnGetPatientByMemberId_Click, checkUserPhoneNumber, SavePatientInformation).
        /// </summary>
        private string SavePatient(int insurer, string memberNumber)
        {
            // First throws when the body is empty, so an unknown member number fails at this line
            // instead of further on.
            GetPatientDataByMemberShipId patient = service.GetPatientDataByMemberShipId(Search(insurer, memberNumber)).Result.body.First();
            // The phone check must answer "200" before the draft is made; it is asked with the
            // patient's own phone and entity.
            Assert.Equal("200", service.VerifyPhoneNumber(new reqVerifyPhoneNumber { token = Globals._publicToken, check_phone_existance = "1", insurance_company_id = insurer.ToString(), full_phone_number = patient.phone, entity_id = patient.entity_id }).Result.code);
            // The entity id fills the entity, beneficiary and user ids alike. form_step "1" is
            // sent here, and after SaveMedicine the reopened draft reports "2".
            return service.AddPharmacyClaimApiServiceAtPatientInfo(new reqAddClaimAtPatientInfo
            {
                entity_id = patient.entity_id, beneficiary_id = patient.entity_id, user_id = patient.entity_id, claim_date = DateTime.Now, dob = patient.dob,
                full_phone_number = patient.phone, gender = patient.sex, insurance_company_id = insurer, os_type = "3", patient_name = patient.beneficiary_name,
                phone_id = "TESTDEVICE", form_step = "1", is_search_by_smartcard = "0"
            }).Result.drafted_claim_id;
        }

        /// <summary>
        /// The medical step with one medicine, as DrugsListForSave and saveUserMedcicineDataWorker_DoWork build it.
        /// </summary>
        private ResAddMedicinesWithDB SaveMedicine(string draftId, string doctorId, string drugId, string price, string removedDrugId = null)
        {
            // Every dosage field is fixed, and drug_name repeats drugId, so between calls only the
            // drug id and the price change.
            reqDrugsSave drug = new reqDrugsSave { type = "1", drug_id = drugId, drug_name = drugId, dosage = "1", price = price, pharmacy_quantity = "10", duration = "5", form = "1", food_instruction = "2", frequency = "2", supplying_frequency = "One time", repetition_cycle = "0" };
            // The Where drops the null, so removedDrugIds is empty unless a drug to remove is
            // given. The result carries the claim's type_id, the patient's phone for the OTP
            // lookup, and any new prices.
            return service.AddPharmacyClaimApiService(new reqAddClaimSendOtp
            {
                amount = "0100.00", doctor_id = doctorId, private_practice = "False", hospital_id = "1", os_type = "3", primary_diagnosis_icd10_code = "B54", icd10_code = "B54",
                icd10_code_description = "Unspecified malaria", phone_id = "TESTDEVICE", drugs = new List<reqDrugsSave> { drug }, removedDrugIds = new List<string> { removedDrugId }.Where(id => id != null).ToList()
            }, draftId).Result;
        }

        /// <summary>
        /// Uploads three fixed bytes under the given type and returns the path the server gives
        /// back, which later requests use to refer to the image.
        /// </summary>
        private static string Upload(string type) =>
            new AccountService().UplaodImage(new reqUploadImage { type = type, image = Convert.ToBase64String(new byte[] { 1, 2, 3 }) }, Globals._publicToken).Result.image;

        /// <summary>
        /// The documents step: submit_type 1 saves the template, 2 submits (saveClaimWorker_DoWork, draftClaimWorker_DoWork).
        /// </summary>
        private resClaimUploadPrescription SaveDocuments(string draftId, int submitType, bool withImages = true) =>
            service.uploadPrescriptionApiService(new reqClaimUploadPrescription
            {
                claim_id = draftId, submit_type = submitType, type_id = "5",
                claim_arr = withImages ? new List<string> { Upload("claims") } : new List<string>(),
                prescription_arr = withImages ? new List<string> { Upload("claims") } : new List<string>()
            }, Globals._publicToken).Result;

        /// <summary>
        /// The OTP goes in auth_code, and the draft id travels as its own argument; the response
        /// code is "200" for a right code and "1400" for a wrong one.
        /// </summary>
        private resClaimVerifyOtp VerifyOtp(string draftId, string otp) =>
            service.VerifyClaimApiService(new reqClaimVerifyOtp { auth_code = otp, phone_id = "TESTDEVICE" }, Globals._publicToken, draftId).Result;

        /// <summary>
        /// Wraps one drug in a resMedicineList, so it is stored through the same SaveDrugsList path
        /// as a sync from the server.
        /// </summary>
        private static void StoreDrug(addMeedicineList drug, int userId) =>
            new DatabaseSyncService().SaveDrugsList(new resMedicineList { body = new List<addMeedicineList> { drug } }, userId);

        [Fact]
        public void A_claim_goes_from_patient_search_through_medicines_otp_and_documents_to_submitted_and_listed()
        {
            // Insurer 3 must appear once with policy_status "1" before the claim starts; Single
            // fails if it is missing or listed twice.
            respInsuranceDetailCard card = service.GetInsuranceForCard(new reqInsuranceList { token = Globals._publicToken, user_Id = "504", entity_id = "JUB-3001" }, "patient_insurance_company_md").Result;
            Assert.Equal("1", card.body.Single(insurer => insurer.id == 3).policy_status);
            string draftId = SavePatient(3, "JUB-3001");

            string memberCard = Upload("patients");
            // The member card is attached to the patient and then read back by the same user,
            // entity and insurer; the selfie and ID fields are sent empty.
            service.UploadUserImage(new reqUploadUserImages { user_id = "504", entity_id = "JUB-3001", insurance_company_id = "3", insurance_company_member_card = memberCard, insurance_company_selfie = "", photo_id_number_frontend = "", photo_id_number_backend = "" }).Wait();
            Assert.Equal(memberCard, service.GetPatientImagesService(new ReqGetPatientImages { user_id = "504", entity_id = "JUB-3001", insurance_company_id = "3" }).Result.body.insurance_company_member_card);
            // Only the first message of the notification reply is checked.
            Assert.Equal("Notification sent successfully", service.SentNotificationForImageService(new ReqSentNotificationToMobile { claim_id = draftId, image_type = "insurance_company_selfie" }).Result.messages[0]);

            // Each search must find exactly one match. Its id or code, doctor "1", clinic "1" and
            // "B54", is what SaveMedicine sends.
            Assert.Equal("1", service.SearchProgressiveDoctorService(new reqDoctorHospitalSearchList { token = Globals._publicToken, search = "Jane" }).Result.body.Single().id);
            Assert.Equal("1", service.SearchProgressiveClinicService(new reqDoctorHospitalSearchList { token = Globals._publicToken, search = "Nairobi West" }).Result.body.Single().id);
            Assert.Equal("B54", service.SearchICD10Service(new reqIDC10List { token = Globals._publicToken, code = "malaria", insurance_company_id = "3", limit = 10 }).Result.body.Single().code);
            ResAddMedicinesWithDB medicines = SaveMedicine(draftId, "1", "D0012", "6.50");
            // Doctor "1" makes this a type "1" claim, which needs an OTP. With doctor "3", in the
            // doctor claim test, the type is "2" and no OTP is sent.
            Assert.Equal("1", medicines.type_id);

            // The medicines step sent the patient an OTP; the page's resend sends a new one.
            Assert.NotNull(api.Server.OtpFor(medicines.phone_code, medicines.phone_number));
            // The resend uses the phone that the medicines step returned, and it must answer
            // user_status 1.
            reqSendOtp resend = new reqSendOtp { insurance_company_id = 3, is_claim_verification = 1, phone_code = medicines.phone_code, phone_number = medicines.phone_number, user_role = 4, phone_id = "TESTDEVICE", os_type = 3, full_phone_number = "254733000004" };
            Assert.Equal(1, new AccountService().SendOtp(resend).Result.user_status);
            // OtpFor is read after the resend, so the code verified is the latest one the server
            // issued.
            Assert.Equal("200", VerifyOtp(draftId, api.Server.OtpFor(medicines.phone_code, medicines.phone_number)).code);

            // submit_type 2 submits the claim, and only a submitted claim gets the final_claim_id
            // that the list search below uses.
            resClaimUploadPrescription sent = SaveDocuments(draftId, 2);
            Assert.False(string.IsNullOrEmpty(sent.final_claim_id));
            respGetClaimList list = service.GetClaimList(new reqClaimList { token = Globals._publicToken, limit = 10, search = sent.final_claim_id, hospital_name = "", claim_start_date = "", claim_end_date = "" }).Result;
            // Single fails if the search lists the claim zero times or more than once.
            Assert.Equal("1", list.body.Single(claim => claim.id == sent.final_claim_id).status);
        }

        [Fact]
        public void A_template_is_saved_and_amended()
        {
            string draftId = SavePatient(4, "KQ-4001");
            SaveMedicine(draftId, "1", "D0016", "7.00");
            // submit_type 1 only saves the template, so the reply carries the draft id and no
            // final id is checked.
            Assert.Equal(draftId, SaveDocuments(draftId, 1).drafted_claim_id);

            // SaveDocuments uploaded one claim image, so the template must hold exactly one.
            Assert.Single(service.EditClaimService(Convert.ToInt32(draftId), Globals._publicToken).Result.documents.claim);
            // is_draft_claim "1" reopens the draft, which the medicine step has moved to form_step
            // "2"; type_id "1" follows from doctor "1".
            reqGetClaim reopen = new reqGetClaim { token = Globals._publicToken, id = draftId, is_draft_claim = "1" };
            respGetClaim draft = service.GetClaimData(reopen).Result;
            Assert.Equal((draftId, "2", "1", "Esther Achieng"), (draft.id, draft.form_step, draft.type_id, draft.beneficiary.beneficiary_name));
            Assert.Equal("D0016", draft.medicine_information.Single().drug_id);

            // With D0016 named for removal, saving D0019 replaces the medicine instead of adding a
            // second one.
            SaveMedicine(draftId, "1", "D0019", "9.00", removedDrugId: "D0016");
            Assert.Equal("D0019", service.GetClaimData(reopen).Result.medicine_information.Single().drug_id);
        }

        [Fact]
        public void Medicines_are_searched_locally_then_in_full_text_with_the_words_the_server_finds()
        {
            // Both drugs are stored for insurer 1 under the logged-in profile's id.
            StoreDrug(new addMeedicineList { drug_id = "D0001", name = "Amoxicillin 500mg Capsules", brand_name = "Amoxil", pharmacy_price = "12.50", insurance_company_id = 1 }, profile.id);
            StoreDrug(new addMeedicineList { drug_id = "D0002", name = "Paracetamol 500mg Tablets", brand_name = "Panadol", pharmacy_price = "2.00", insurance_company_id = 1 }, profile.id);

            using (SQLiteDBContext db = new SQLiteDBContext())
            {
                // getMedicinesSearchDataFromLocal, then getMedicineAPISearchFromLiveDB when it finds nothing
                List<Drugs> Local(string text) => db.Drugs.Where(aa => (aa.name.ToLower().Contains(text) || aa.brand_name.ToLower().Contains(text)) && aa.insurance_company_id == 1).Distinct().ToList();
                // Local lowercases the stored name and brand but not the search text, so the text
                // must already be lower case; "panadol" matches only D0002's brand.
                Assert.Equal("D0002", Assert.Single(Local("panadol")).drug_id);
                // The whole text "amoxicillin 250" is looked for as one substring, and no stored
                // name or brand contains it.
                Assert.Empty(Local("amoxicillin 250"));

                resSearchMedicine words = service.searchMedicineAPI(new reqSearchMedicine { search = "amoxicillin 250" }).Result;
                // The words are lowercased and joined with OR into an FTS MATCH expression; for
                // example, the words "Amoxicillin" and "250" would give "amoxicillin OR 250".
                string result = string.Join(" OR ", words.body.Select(word => word.ToLower()));
                // FromSqlRaw passes the MATCH text and the insurer as parameters {0} and {1}; only
                // the name column is matched, and rows come back in FTS rank order.
                List<DrugsFTS> found = db.DrugsFTS.FromSqlRaw("Select RowId, drug_id, name, brand_name, pharmacy_price, insurance_company_id, user_id from DrugsFTS where name MATCH {0} And insurance_company_id = {1} ORDER BY Rank", result, 1).Distinct().ToList();
                Assert.Equal(("D0001", "Amoxil", "12.50"), (Assert.Single(found).drug_id, found[0].brand_name, found[0].pharmacy_price));
            }
        }

        [Fact]
        public void A_wrong_claim_otp_gives_1400()
        {
            string draftId = SavePatient(2, "UAP-2001");
            ResAddMedicinesWithDB medicines = SaveMedicine(draftId, "1", "D0006", "5.00");
            string otp = api.Server.OtpFor(medicines.phone_code, medicines.phone_number);

            // Whichever code was issued, the other one of "1234" and "4321" is sent, so the code
            // is always wrong; an issued "1234" gets "4321".
            Assert.Equal("1400", VerifyOtp(draftId, otp == "1234" ? "4321" : "1234").code);
        }

        [Fact]
        public void A_doctor_claim_skips_the_otp_and_needs_no_documents()
        {
            string draftId = SavePatient(1, "LCT-1001");
            // Doctor "3" makes this a type "2" claim.
            ResAddMedicinesWithDB medicines = SaveMedicine(draftId, "3", "D0002", "2.00");

            Assert.Equal("2", medicines.type_id);
            // No OTP was issued for the patient's phone, so OtpFor gives null.
            Assert.Null(api.Server.OtpFor(medicines.phone_code, medicines.phone_number));
            // withImages false sends empty image lists, and the claim must still be submitted with
            // a final id.
            Assert.False(string.IsNullOrEmpty(SaveDocuments(draftId, 2, withImages: false).final_claim_id));
        }

        [Fact]
        public void A_new_price_from_the_server_replaces_the_local_rows()
        {
            // The local price is 30.00 for insurer 3.
            StoreDrug(new addMeedicineList { drug_id = "D0011", name = "Atorvastatin 20mg Tablets", brand_name = "Lipitor", pharmacy_price = "30.00", insurance_company_id = 3 }, profile.id);

            // The medicine step sends 31.00, and the server answers with is_price_updated and the
            // new prices in drugs_new_prices.
            ResAddMedicinesWithDB medicines = SaveMedicine(SavePatient(3, "JUB-3001"), "1", "D0011", "31.00");
            Assert.True(medicines.is_price_updated);
            // updatePriceOnLocalDb: the rows of that drug and insurer give way to the new one
            new DatabaseSyncService().SaveDrugsList(new resMedicineList { body = medicines.drugs_new_prices }, profile.id);

            using (SQLiteDBContext db = new SQLiteDBContext())
            {
                // Single fails if the old 30.00 row was kept beside the new one, so exactly one
                // row of that drug and insurer must remain, priced "31.00".
                Assert.Equal("31.00", db.Drugs.Single(drug => drug.drug_id == "D0011" && drug.insurance_company_id == 3).pharmacy_price);
            }
        }

        [Fact]
        public void An_unknown_member_number_finds_no_patient()
        {
            // The member number is not known to insurer 3.
            resGetPatientDataByMemberShipId res = service.GetPatientDataByMemberShipId(Search(3, "JUB-9999")).Result;

            // An unknown number must give an empty body and no message, not an error.
            Assert.Empty(res.body);
            Assert.True(string.IsNullOrEmpty(res.message));
        }
    }
}
