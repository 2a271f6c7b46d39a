/*
 * Runs the services the home window starts with against the in-process server. The constructor
 * logs in and keeps the returned profile for the checks. Every call reads the token from Globals,
 * and before a call Globals._token_Time decides whether the token is refreshed first. Server state
 * such as the profile update lasts for the rest of the class. A token a test empties is replaced
 * by the next constructor's login.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using SelsaVel.Models.Home.Subscription;
using SelsaVel.Sevices;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// The services the home window and its pages start with, against the ApiServer.
    /// </summary>
    public class ServicesTests : IClassFixture<ApiServerFixture>
    {
        private readonly ApiServerFixture api;
        private readonly RespGetUserProfile profile;

        public ServicesTests(ApiServerFixture api)
        {
            this.api = api;
            profile = api.Login();
        }

        [Fact]
        public void Dashboard_figures_are_computed_from_the_pharmacys_sent_claims()
        {
            respGetDashboardData res = new DashboardService().GetDashboardData(Globals._publicToken).Result;

            Assert.Null(res.message);
            // Figures come from the four sent claims: 545.00 accepted over two claims, 990.00
            // under review and 75.00 declined add up to the 1610.00 total.
            Assert.Equal("4", res.body.total_claims);
            Assert.Equal("1610.00", res.body.total_claims_amount);
            Assert.Equal(("2", "545.00"), (res.body.accepted_claims, res.body.accepted_claims_amount));
            Assert.Equal(("1", "990.00"), (res.body.review_claims, res.body.review_claims_amount));
            Assert.Equal(("1", "75.00"), (res.body.decline_claims, res.body.decline_claims_amount));
        }

        [Fact]
        public void Profile_is_read_and_updated()
        {
            ProfileService service = new ProfileService();
            Assert.Equal(101, profile.id);
            Assert.Equal("Afya Bora Pharmacy", profile.pharmacy_name);

            RespGetUserProfile updated = service.UpdateUserProfile(new ReqUpdateUserProfile { pharmacy_name = "Afya Bora Chemists", email = "info@afyabora.example" }, Globals._publicToken, "ke").Result;
            Assert.Equal("Afya Bora Chemists", updated.pharmacy_name);

            RespGetUserProfile read = service.GetUserProfile(Globals._publicToken).Result;
            // admin_name was not sent in the update and keeps the value read at login.
            Assert.Equal(("Afya Bora Chemists", "info@afyabora.example", profile.admin_name), (read.pharmacy_name, read.email, read.admin_name));
        }

        [Fact]
        public void Work_time_lists_the_pharmacys_working_days()
        {
            resGetWorkTime res = new ProfileService().GetWorkTime(Globals._publicToken, profile.id).Result;

            Assert.Equal("Success", res.messages[0]);
            Assert.Equal(6, res.body.Count);
            workingHours monday = res.body.Single(day => day.day_in_week == 1);
            Assert.Equal(("08:00:00", "18:00:00"), (monday.start_work, monday.end_work));
        }

        [Fact]
        public void A_token_older_than_90_minutes_is_refreshed_before_the_call()
        {
            string oldToken = Globals._publicToken, oldRefresh = Globals._refresh_token;
            // 91 minutes back is past the 90-minute limit, so GetUserProfile refreshes first: both
            // tokens change, and _token_Time is reset to now, which the check confirms is under a
            // minute old.
            Globals._token_Time = DateTime.Now.AddMinutes(-91);

            RespGetUserProfile res = new ProfileService().GetUserProfile(oldToken).Result;

            Assert.Equal("Afya Bora Pharmacy", res.pharmacy_name);
            Assert.NotEqual(oldToken, Globals._publicToken);
            Assert.NotEqual(oldRefresh, Globals._refresh_token);
            Assert.True((DateTime.Now - Globals._token_Time).TotalMinutes < 1);
        }

        [Fact]
        public void A_token_younger_than_90_minutes_is_kept()
        {
            string token = Globals._publicToken;
            // 89 minutes back is under the limit, so the call goes out with the same token and
            // keeps it.
            Globals._token_Time = DateTime.Now.AddMinutes(-89);

            new ProfileService().GetUserProfile(token).Wait();

            Assert.Equal(token, Globals._publicToken);
        }

        [Fact]
        public void Database_list_of_a_list_type_is_returned_as_json()
        {
            // The result comes back as an untyped JObject, and for type 1 its body array has four
            // entries.
            JObject insurers = (JObject)new DatabaseSyncService().GetDataFromLiveDB(new getDatabaseReq { token = Globals._publicToken, type = 1 }).Result;

            Assert.Equal(4, ((JArray)insurers["body"]).Count);
        }

        [Fact]
        public void Push_notifications_count_the_template_claims()
        {
            respPushNotification res = new PushNotificationService().GetPushNotifications(new reqPushNotification { token = Globals._publicToken }).Result;

            // total is a string and counts the templates; the single template of the seed, 1005,
            // is also the one id listed.
            Assert.Equal("1", res.total);
            Assert.Equal(new[] { "1005" }, res.ClaimIDs);
        }

        [Fact]
        public void Subscription_and_MPesa_payment_stay_unpaid()
        {
            SubscriptionDataService service = new SubscriptionDataService();
            ResPlatformSubscriptionsModel platform = service.GetPlatformSubscriptionsData(new ReqPlatformSubscriptionsModel { token = Globals._publicToken }).Result;
            // The seeded pharmacy is unpaid. Starting an M-Pesa payment returns an id, and the
            // payment's status read with that id stays Unpaid.
            Assert.Equal(("InActive", "Unpaid"), (platform.status, platform.payment_status));

            ResMPesaPayment payment = service.PaySubscriptionAmountUsingMPesa(new ReqMPesaPayment { pharmacy_id = "101", fees = platform.pharmacy_platform_access_fees, type = "platform", phone_number = "254700000001" }).Result;
            Assert.False(string.IsNullOrEmpty(payment.id));

            ResMPesaPaymentStatus status = service.GetMPesaPaymentStatus(new ReqMPesaPaymentStatus { id = payment.id }).Result;
            Assert.Equal("Unpaid", status.status);
        }

        [Fact]
        public void An_unknown_token_gives_the_auth_error_and_clears_the_token()
        {
            // A rejected token gives the auth error and empties Globals._publicToken, while an
            // unreachable server leaves it unchanged.
            Globals._publicToken = "unknown-token";

            respGetDashboardData res = new DashboardService().GetDashboardData(Globals._publicToken).Result;

            Assert.Equal(new CustomMessages().authError, res.message);
            Assert.Equal(string.Empty, Globals._publicToken);
        }
    }
}
