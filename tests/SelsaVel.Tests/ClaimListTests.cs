/*
 * Checks ClaimService's sent-claim list, single-claim read and template calls against the
 * in-process server, whose seed holds four sent claims and one template. xUnit shares one
 * ApiServerFixture across the class but builds a new class instance per test, so the constructor
 * logs in before every test and refills Globals._publicToken, which Request reads and the
 * expired-session test empties. Server changes such as the template deletion last for the rest of
 * the class.
 */
using System.Linq;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// The claim list, view claim and template deletion, as ClaimList and ViewClaim call ClaimService.
    /// </summary>
    public class ClaimListTests : IClassFixture<ApiServerFixture>
    {
        private readonly ClaimService service = new ClaimService();

        public ClaimListTests(ApiServerFixture api)
        {
            api.Login();
        }

        /// <summary>
        /// Page size 10 with 0 and empty strings as "no filter": the defaults return all four sent
        /// claims in the first test.
        /// </summary>
        private static reqClaimList Request(int offset = 0, int status = 0, int insurer = 0, string search = "", string from = "", string to = "") =>
            new reqClaimList { token = Globals._publicToken, limit = 10, offset = offset, status = status, insurance_company_id = insurer, search = search, hospital_name = "", claim_start_date = from, claim_end_date = to };

        /// <summary>
        /// Sorting the ids keeps the assertions independent of the order the server returns.
        /// </summary>
        private string[] Ids(reqClaimList req) => service.GetClaimList(req).Result.body.Select(claim => claim.id).OrderBy(id => id).ToArray();

        [Fact]
        public void Sent_claims_are_listed_with_the_insurers_to_filter_on()
        {
            respGetClaimList res = service.GetClaimList(Request()).Result;

            Assert.True(string.IsNullOrEmpty(res.message));
            Assert.Equal("4", res.count);
            Assert.Equal(new[] { "1001", "1002", "1003", "1004" }, res.body.Select(claim => claim.id).OrderBy(id => id));
            Assert.Equal(2, res.body.Single(claim => claim.id == "1004").type_id);
            Assert.Contains(res.insurance_company_list, insurer => insurer.id == 2);
        }

        [Fact]
        public void Filters_by_status_insurer_dates_and_search_text()
        {
            // Each filter is tried alone. Status 2 keeps 1002 and 1004, and insurer 2 keeps 1001
            // and 1003. The date range keeps the two later claims. The lower-case search still
            // finds 1001, whose patient name is capitalised.
            Assert.Equal(new[] { "1002", "1004" }, Ids(Request(status: 2)));
            Assert.Equal(new[] { "1001", "1003" }, Ids(Request(insurer: 2)));
            Assert.Equal(new[] { "1003", "1004" }, Ids(Request(from: "2025-04-01", to: "2025-04-16")));
            Assert.Equal(new[] { "1001" }, Ids(Request(search: "alice")));
        }

        [Fact]
        public void Pages_of_ten_keep_the_total_count()
        {
            // limit 3 with offset 3 skips three of the four claims, leaving one row, while count
            // still reports the total of 4; offset counts rows here.
            respGetClaimList page = service.GetClaimList(new reqClaimList { token = Globals._publicToken, limit = 3, offset = 3, search = "", hospital_name = "", claim_start_date = "", claim_end_date = "" }).Result;

            Assert.Equal("4", page.count);
            Assert.Single(page.body);
        }

        [Fact]
        public void Templates_are_listed_viewed_and_deleted()
        {
            respGetClaimList templates = service.GetDraftClaimList(Request()).Result;
            Assert.Equal(new[] { "1005" }, templates.body.Select(claim => claim.id));

            // is_draft_claim "1" reads the id among the templates; the sent-claim read below
            // leaves it unset.
            respGetClaim claim = service.GetClaimData(new reqGetClaim { token = Globals._publicToken, id = "1005", is_draft_claim = "1" }).Result;
            Assert.Equal(("1005", "Esther Achieng"), (claim.id, claim.user_name));
            Assert.NotEmpty(claim.medicine_information);

            // The result is dynamic, so code is bound at run time; no other test in this class
            // reads templates, so the deletion does not affect them.
            dynamic deleted = service.DeleteDraftedClaimService(1005, Globals._publicToken).Result;
            Assert.True(deleted.code == 200);
            Assert.Empty(service.GetDraftClaimList(Request()).Result.body);
        }

        [Fact]
        public void A_sent_claim_shows_its_patient_doctor_medicines_and_documents()
        {
            respGetClaim claim = service.GetClaimData(new reqGetClaim { token = Globals._publicToken, id = "1001" }).Result;

            Assert.Equal(("Alice Njeri", "I10", "2"), (claim.user_name, claim.icd10_code, claim.insurance_company_id));
            Assert.False(string.IsNullOrEmpty(claim.doctor_name));
            // Medicines keep the server's order, unsorted, so the 540 total belongs to D0010.
            Assert.Equal(new[] { "D0010", "D0009" }, claim.medicine_information.Select(medicine => medicine.drug_id));
            Assert.Equal("540", claim.medicine_information[0].total_price);
            Assert.NotEmpty(claim.documents.prescription);
        }

        [Fact]
        public void An_expired_session_gives_the_auth_error_on_the_list()
        {
            // A rejected token returns the auth error text and empties Globals._publicToken; the
            // next test's constructor logs in again.
            Globals._publicToken = "expired";

            respGetClaimList res = service.GetClaimList(Request()).Result;

            Assert.Equal(new CustomMessages().authError, res.message);
            Assert.Equal(string.Empty, Globals._publicToken);
        }
    }
}
