/*
 * Calls two services without the fixture, so no in-process server is started for this class, and
 * checks that each returns its own failure message and no data.
 */
using System.Configuration;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Xunit;

namespace SelsaVel.Tests
{
    /// <summary>
    /// With no backend listening, the services answer with their own message instead of throwing.
    /// </summary>
    public class UnreachableServerTests
    {
        [Fact]
        public void A_server_that_cannot_be_reached_gives_the_services_message()
        {
            Globals._publicToken = "any";
            Globals._refresh_token = null;

            RespGetUserProfile profile = new ProfileService().GetUserProfile("any").Result;
            respGetDashboardData dashboard = new DashboardService().GetDashboardData("any").Result;

            Assert.False(string.IsNullOrWhiteSpace(profile.message));
            Assert.Null(profile.pharmacy_name);
            Assert.False(string.IsNullOrWhiteSpace(dashboard.message));
            Assert.Null(dashboard.body);
            // A failed connection leaves Globals._publicToken as it was, while a token the server
            // rejects is emptied.
            Assert.Equal("any", Globals._publicToken);
        }
    }
}
