using System.Collections.Generic;
using System.Linq;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// What the Medium AddClaim page reaches beyond AddClaimTests: the smart card search, a dependant picked among the
    /// members found, and a doctor and a clinic added, against the ApiServer.
    /// </summary>
    public class AddClaimMediumTests : IClassFixture<ApiServerFixture>
    {
        private readonly ClaimService service = new ClaimService();

        public AddClaimMediumTests(ApiServerFixture api)
        {
            api.Login();
        }

        /// <summary>
        /// bySmartCard is the string "1" or "0". The provider name is always sent empty.
        /// </summary>
        private static reqGetPatientDataByMemberShipId Search(int insurer, string text, string bySmartCard) =>
            new reqGetPatientDataByMemberShipId { token = Globals._publicToken, search = text, is_search_by_smartcard = bySmartCard, smartcard_provider_name = "", insurance_company_id = insurer };

        [Fact]
        public void A_smart_card_is_looked_up_and_its_patient_found()
        {
            // ShowSearchOptions: UAP offers the member number and the smart card
            InsuranceComapny uap = service.GetInsuranceList(new reqInsuranceList { token = Globals._publicToken }).Result.body.Single(insurer => insurer.id == 2);
            Assert.Equal(("1", "1"), (uap.is_insurance_card, uap.is_smart_card));

            // SearchSmartCardNumber: the cards the smart card popup lists (no employer name for UAP)
            reqGetPatientDataByMemberShipId lookup = Search(2, "SC-UAP", "1");
            // Only the card lookup sets for_policy_holder. The search with the picked card below
            // leaves it unset.
            lookup.for_policy_holder = "1";
            IEnumerable<string> cards = service.GetPatientDataBySmartCard(lookup).Result.body.Select(card => card.employee_number);
            // The cards are sorted before comparing, so the order the server lists them in is not
            // tested.
            Assert.Equal(new[] { "SC-UAP-7001", "SC-UAP-7002" }, cards.OrderBy(card => card));

            // the search button with the card picked
            GetPatientDataByMemberShipId patient = Assert.Single(service.GetPatientDataByMemberShipId(Search(2, "SC-UAP-7002", "1")).Result.body);
            Assert.Equal(("UAP-2001-01", "Brian Njeri", "Alice Njeri"), (patient.entity_id, patient.beneficiary_name, patient.policy_holder_name));
        }

        [Fact]
        public void A_dependant_without_a_user_id_gets_the_benefits_of_its_entity()
        {
            // an LCT card is searched as a member number; the principal and the dependant are listed to pick from
            List<GetPatientDataByMemberShipId> found = service.GetPatientDataByMemberShipId(Search(1, "LCT-1001", "0")).Result.body;
            Assert.Equal(2, found.Count);
            // is_principle is text, so the dependant is the row holding "false".
            GetPatientDataByMemberShipId dependant = found.Single(patient => patient.is_principle == "false");
            // The empty user_id is what sends the lookup below to the entity route.
            Assert.Equal(("LCT-1001-01", "", "LCT-1001"), (dependant.entity_id, dependant.user_id, dependant.ent_dep_parent_on_policy));

            // listBoxInsuranceData_SelectionChanged: without a user id the card comes by the entity
            reqInsuranceList req1 = new reqInsuranceList { token = Globals._publicToken, user_Id = dependant.user_id, entity_id = dependant.entity_id };
            InsuranceDetailCard card = service.GetInsuranceForCard(req1, "get_benefits_with_entity").Result.body.Single(insurer => insurer.id == 1);
            Assert.Equal("1", card.policy_status);
            Assert.Equal(new[] { "Outpatient", "Pharmacy" }, card.benefits.Select(benefit => benefit.name));
        }

        [Fact]
        public void A_doctor_and_a_clinic_are_added_in_a_city_found_by_search()
        {
            // searchDoctorCity and SearchClinicCity, then GetCities of the clinic's country
            Cities nairobi = new AccountService().GetSearchCities("Nair", "ke", "1").Result.body.Single();
            Assert.Contains(service.GetCitiesBasedOnCountry(new reqCities { SelsaVel_country = "ke" }).Result.body, city => city.id == nairobi.id);

            // btnAddDoctoronDB_Click, then the doctor search finds the doctor
            reqAddDoctorOnDB doctor = new reqAddDoctorOnDB { country = Globals._country_code, name_prefix = "Dr.", first_name = "Grace", last_name = "Achola", phone_code = Globals._phone_code, phone_number = "722100099", city_id = nairobi.id };
            string doctorId = service.AddDoctorService(doctor, Globals._publicToken).Result.body.id;
            // Single holds only while no other seeded doctor matches "Achola".
            resDoctorProgressiveSearch foundDoctor = service.SearchProgressiveDoctorService(new reqDoctorHospitalSearchList { token = Globals._publicToken, search = "Achola" }).Result.body.Single();
            // The search text is prefix, first and last name joined by spaces: "Dr. Grace Achola".
            Assert.Equal((doctorId, "Dr. Grace Achola", "722100099"), (foundDoctor.id, foundDoctor.text, foundDoctor.phone_number));

            // btnAddCliniconDB_Click, then the clinic search finds the clinic
            reqAddClinicOnDB clinic = new reqAddClinicOnDB { country = Globals._country_code, hospital_name = "Kilimani Family Clinic", address = "Argwings Kodhek Road", phone_code = Globals._phone_code, phone_number = "202000099", city_id = nairobi.id };
            string clinicId = service.AddClinicService(clinic, Globals._publicToken).Result.body.id;
            // This is checked first so the comparison below cannot pass with two null ids.
            Assert.NotNull(clinicId);
            Assert.Equal(clinicId, service.SearchProgressiveClinicService(new reqDoctorHospitalSearchList { token = Globals._publicToken, search = "Kilimani" }).Result.body.Single().id);
        }
    }
}
