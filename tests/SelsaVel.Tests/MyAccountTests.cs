/*
 * Changes the logged-in pharmacy's profile, city and uploaded files through ProfileService and
 * AccountService, then reads them back from the in-process server. The constructor logs in before
 * every test, which restores the token that the last test empties. Each upload returns a stored
 * path; the profile keeps that path, and Served fetches it over plain HTTP so the bytes can be
 * compared.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Text;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// My account, as MyAccountView and MyAccountUpdate call ProfileService and AccountService.
    /// </summary>
    public class MyAccountTests : IClassFixture<ApiServerFixture>
    {
        private readonly string apiURL = ConfigurationManager.AppSettings["apiEndPoint"];
        private readonly ProfileService profiles = new ProfileService();
        private readonly AccountService accounts = new AccountService();

        public MyAccountTests(ApiServerFixture api)
        {
            api.Login();
        }

        /// <summary>
        /// The file at its stored path, fetched as the pages show it: apiEndPoint + path, without a token.
        /// </summary>
        private byte[] Served(string path, string extension)
        {
            // The path is appended to apiEndPoint as it is, so it must be relative, under uploads/
            // and end in the expected extension.
            Assert.StartsWith("uploads/", path);
            Assert.EndsWith(extension, path);
            return new HttpClient().GetByteArrayAsync(apiURL + path).Result;
        }

        [Fact]
        public void Profile_is_updated_then_the_searched_city_is_set()
        {
            RespGetUserProfile updated = profiles.UpdateUserProfile(new ReqUpdateUserProfile { physical_address = "Moi Avenue 12", country_code = "ke" }, Globals._publicToken, "ke").Result;
            Assert.Equal("Moi Avenue 12", updated.physical_address);

            // Single requires the search text to match exactly one city; its id is what
            // UpdateCityService sets.
            Cities mombasa = accounts.GetSearchCities("Momb", "ke", null).Result.body.Single();
            accounts.UpdateCityService(new reqSetCity { city_id = mombasa.id }, Globals._publicToken, "ke").Wait();

            RespGetUserProfile read = profiles.GetUserProfile(Globals._publicToken).Result;
            // The read after the city update still shows the address set before it.
            Assert.Equal(("Moi Avenue 12", "Mombasa", "186302"), (read.physical_address, read.city_name, read.city_id));
        }

        [Fact]
        public void Uploaded_picture_is_served_back_at_its_stored_path()
        {
            // A short fixed byte sequence, sent as Base64 and expected back byte for byte.
            byte[] jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0x00, 0xFF, 0xD9 };

            respUploadImage res = accounts.UplaodImage(new reqUploadImage { image = Convert.ToBase64String(jpeg), type = "users" }, Globals._publicToken).Result;

            Assert.Equal(jpeg, Served(res.image, ".jpg"));
        }

        [Fact]
        public void Uploaded_document_is_kept_in_the_profile_and_served_back_at_its_stored_path()
        {
            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");
            // The document upload returns its stored path in the image field, and the profile then
            // keeps that path as tax_compliance.
            string path = accounts.UplaodDocument(new reqUploadImage { image = Convert.ToBase64String(pdf), type = "users" }, Globals._publicToken).Result.image;

            profiles.UpdateUserProfile(new ReqUpdateUserProfile { tax_compliance = path }, Globals._publicToken, "ke").Wait();

            Assert.Equal(path, profiles.GetUserProfile(Globals._publicToken).Result.tax_compliance);
            Assert.Equal(pdf, Served(path, ".pdf"));
        }

        [Fact]
        public void Update_with_an_unknown_token_gives_the_auth_error_and_clears_the_token()
        {
            // The update is refused: besides returning the auth error text, the service empties
            // Globals._publicToken.
            Globals._publicToken = "unknown-token";

            RespGetUserProfile res = profiles.UpdateUserProfile(new ReqUpdateUserProfile { pharmacy_name = "Never saved" }, Globals._publicToken, "ke").Result;

            Assert.Equal(new CustomMessages().authError, res.message);
            Assert.Equal(string.Empty, Globals._publicToken);
        }
    }
}
