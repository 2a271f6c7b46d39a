using System;
using System.Configuration;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelsaVel.Tests
{
    /// <summary>
    /// The ApiServer, hosted in the test process on the apiEndPoint of the program's App.config,
    /// with a fresh copy of its seed for each test class.
    /// </summary>
    public class ApiServerFixture : IDisposable
    {
        public const string PhoneCode = "254";
        public const string PhoneNumber = "700000001";

        /// <summary>
        /// This is the same App.config address the program's services call, so they reach this
        /// server.
        /// </summary>
        public ApiServer.Server Server { get; } = new ApiServer.Server(ConfigurationManager.AppSettings["apiEndPoint"]);

        public ApiServerFixture()
        {
            Server.Start();
        }

        /// <summary>
        /// Logs the seeded pharmacy in the way the login pages do: send the OTP, verify it, start the session.
        /// </summary>
        public RespGetUserProfile Login(string phoneNumber = PhoneNumber)
        {
            AccountService accounts = new AccountService();
            reqSendOtp send = new reqSendOtp { phone_code = PhoneCode, phone_number = phoneNumber, phone_id = "TESTDEVICE", os_type = 3, user_role = 3 };
            // The send must finish before OtpFor below can read the code the server made for this
            // number.
            accounts.SendOtp(send).Wait();
            reqVerifyOtp verify = new reqVerifyOtp { app_version = "0.150.5069", auth_code = Server.OtpFor(PhoneCode, phoneNumber), phone_code = PhoneCode, phone_number = phoneNumber, phone_id = send.phone_id, os_type = 3, user_role = 3 };
            respVerifyOtp res = accounts.VerifyOtp(verify).Result;
            return accounts.StartSession(res, verify, "ke").Result;
        }

        public void Dispose()
        {
            // Stopping frees the endpoint for the next class's fixture, which starts its own
            // server on it.
            Server.Stop();
        }
    }
}
