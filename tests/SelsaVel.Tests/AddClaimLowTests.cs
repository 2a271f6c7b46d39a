/*
 * Uploads two claim images and saves them as the documents of draft claim 1005 with submit_type 1.
 * It then deletes the second one by its path and checks that EditClaimService returns only the
 * first. xUnit builds a new class instance for each test, so the fixture's Login runs before every
 * test, ahead of the calls that pass Globals._publicToken.
 */
using System;
using System.Collections.Generic;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// What the Low AddClaim page reaches beyond AddClaimTests: a document image removed from a template
    /// (CancelClaimImage_Click, then DeleteImage before draftClaimWorker_DoWork saves it), against the ApiServer.
    /// </summary>
    public class AddClaimLowTests : IClassFixture<ApiServerFixture>
    {
        private readonly ClaimService service = new ClaimService();

        public AddClaimLowTests(ApiServerFixture api)
        {
            api.Login();
        }

        [Fact]
        public void A_claim_form_image_removed_from_a_template_is_deleted_from_it()
        {
            AccountService accounts = new AccountService();
            List<string> forms = new List<string>();
            for (int i = 0; i < 2; i++)
            {
                // Both uploads send the same three bytes; the test keeps only the image path the
                // server returns for each, and later calls refer to the images by those paths.
                forms.Add(accounts.UplaodImage(new reqUploadImage { type = "claims", image = Convert.ToBase64String(new byte[] { 1, 2, 3 }) }, Globals._publicToken).Result.image);
            }
            // prescription_arr is empty, so the template's only images are the two in claim_arr.
            reqClaimUploadPrescription template = new reqClaimUploadPrescription { claim_id = "1005", submit_type = 1, claim_arr = forms, prescription_arr = new List<string>() };
            Assert.Equal("1005", service.uploadPrescriptionApiService(template, Globals._publicToken).Result.drafted_claim_id);

            // Wait blocks until the deletion has finished, so the read below sees its effect; the
            // image is named by its path, forms[1].
            service.DeleteClaimImageServices(new reqdeleteClaimImage { claim_id = "1005", image_path = forms[1] }, Globals._publicToken).Wait();

            // Assert.Equal compares the sequences element by element and in order, so exactly one
            // document must remain, and it must be forms[0].
            Assert.Equal(new[] { forms[0] }, service.EditClaimService(1005, Globals._publicToken).Result.documents.claim);
        }
    }
}
