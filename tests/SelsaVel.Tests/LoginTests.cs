/*
 * Drives AccountService through login and sign-up against the in-process server, reading each
 * issued OTP straight from the server with OtpFor. The constructor clears both tokens, so every
 * test starts without a session and none relies on another test's login. VerifyOtp reports the
 * outcome in user_status: 1 for the seeded phone with the right code, 6 for a new phone that must
 * sign up, and neither of these for a refused code. StartSession then loads the profile and fills
 * Globals.
 */
using System.Linq;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// Login with phone number and OTP, and sign-up, as SendOTP, VerifyOTP, Registration and HomeWindow call them.
    /// </summary>
    public class LoginTests : IClassFixture<ApiServerFixture>
    {
        private readonly ApiServerFixture api;
        private readonly AccountService accounts = new AccountService();

        public LoginTests(ApiServerFixture api)
        {
            this.api = api;
            Globals._publicToken = Globals._refresh_token = null;
        }

        private static reqSendOtp SendRequest(string phoneNumber) =>
            new reqSendOtp { phone_code = "254", phone_number = phoneNumber, phone_id = "TESTDEVICE", os_type = 3, user_role = 3 };

        /// <summary>
        /// Copies phone, device, OS and role from the send request, so verification names the same
        /// phone and device that were sent the code.
        /// </summary>
        private static reqVerifyOtp VerifyRequest(reqSendOtp send, string otp) =>
            new reqVerifyOtp { app_version = "0.150.5069", auth_code = otp, phone_code = send.phone_code, phone_number = send.phone_number, phone_id = send.phone_id, os_type = send.os_type, user_role = send.user_role };

        [Fact]
        public void Login_keeps_the_tokens_and_the_pharmacy_in_Globals()
        {
            reqSendOtp send = SendRequest("700000001");
            respSendOtp sent = accounts.SendOtp(send).Result;
            Assert.Equal(1, sent.user_status);

            reqVerifyOtp verify = VerifyRequest(send, api.Server.OtpFor("254", "700000001"));
            respVerifyOtp res = accounts.VerifyOtp(verify).Result;
            Assert.Equal(1, res.user_status);

            RespGetUserProfile profile = accounts.StartSession(res, verify, "ke").Result;
            Assert.Equal("Afya Bora Pharmacy", profile.pharmacy_name);
            Assert.Equal((res.access_token, res.refresh_token), (Globals._publicToken, Globals._refresh_token));
            Assert.Equal(("TESTDEVICE", "254", "700000001", "ke"), (Globals._phone_id, Globals._phone_code, Globals._phone_number, Globals._country_code));
            Assert.Equal(101, Globals._user_id);
            // The insurers loaded at session start, ids 1 to 4, are the same four that the
            // database list returns in ServicesTests.
            Assert.Equal(new[] { 1, 2, 3, 4 }, Globals._globalInsuranceList.Select(insurer => insurer.id));
        }

        [Fact]
        public void A_wrong_otp_is_refused()
        {
            reqSendOtp send = SendRequest("700000001");
            accounts.SendOtp(send).Wait();
            string otp = api.Server.OtpFor("254", "700000001");

            // Picks a code that surely differs from the issued one: 1111 when the issued code is
            // 0000, otherwise 0000.
            respVerifyOtp res = accounts.VerifyOtp(VerifyRequest(send, otp == "0000" ? "1111" : "0000")).Result;

            Assert.NotEqual(1, res.user_status);
            Assert.NotEqual(6, res.user_status);
            Assert.False(string.IsNullOrEmpty(res.message));
        }

        [Fact]
        public void A_resent_code_makes_the_old_one_invalid()
        {
            reqSendOtp send = SendRequest("700000001");
            accounts.SendOtp(send).Wait();
            string first = api.Server.OtpFor("254", "700000001");
            string second;
            // A resend can produce the same code again, which would make the check below prove
            // nothing, so sending repeats until the code changes.
            do
            {
                accounts.SendOtp(send).Wait();
                second = api.Server.OtpFor("254", "700000001");
            } while (second == first);

            Assert.NotEqual(1, accounts.VerifyOtp(VerifyRequest(send, first)).Result.user_status);
            Assert.Equal(1, accounts.VerifyOtp(VerifyRequest(send, second)).Result.user_status);
        }

        [Fact]
        public void An_unregistered_phone_signs_up_and_then_logs_in()
        {
            reqSendOtp send = SendRequest("799000111");
            accounts.SendOtp(send).Wait();
            reqVerifyOtp verify = VerifyRequest(send, api.Server.OtpFor("254", "799000111"));
            respVerifyOtp first = accounts.VerifyOtp(verify).Result;
            // An unregistered phone still verifies, with status 6 and an access token that Signup
            // uses to create the pharmacy.
            Assert.Equal(6, first.user_status);

            RespSignup signup = accounts.Signup(new ReqSignup { pharmacy_name = "Tumaini Pharmacy", admin_name = "Grace Wanjiru", email = "grace@tumaini.example", country_code = "ke", phone_code = "254", phone_number = "799000111", user_role = 3 }, first.access_token).Result;
            Assert.False(string.IsNullOrEmpty(signup.id));

            // No second OTP is needed: the sign-up token is wrapped in a verify result with status
            // 1 to start the session. profile.id is numeric and signup.id a string, hence
            // ToString.
            RespGetUserProfile profile = accounts.StartSession(new respVerifyOtp { user_status = 1, access_token = first.access_token }, verify, "ke").Result;
            Assert.Equal(("Tumaini Pharmacy", signup.id), (profile.pharmacy_name, profile.id.ToString()));

            // A fresh code now verifies with status 1, showing the phone is registered.
            accounts.SendOtp(send).Wait();
            Assert.Equal(1, accounts.VerifyOtp(VerifyRequest(send, api.Server.OtpFor("254", "799000111"))).Result.user_status);
        }

        [Fact]
        public void Settings_list_the_countries_with_their_phone_rules()
        {
            respSettings settings = accounts.GetSettings().Result;

            Assert.Null(settings.message);
            countries kenya = settings.list_of_countries.Single(country => country.country_code == "ke");
            // The "ke" entry has phone code 254 and 9 digits, which is the length of the test
            // number 700000001.
            Assert.Equal(("254", 9), (kenya.phone_country_code, kenya.digits_phone_number));
        }

        [Fact]
        public void SendOTP_takes_a_phone_number_of_digits_only()
        {
            CommonServices common = new CommonServices();

            // Only digits pass: a single letter in the last place fails the check.
            Assert.True(common.ContactNumberValidate("700000001"));
            Assert.False(common.ContactNumberValidate("70000000a"));
        }
    }
}
