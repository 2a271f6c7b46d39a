using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// The Low home window, showing the Medium pages.
    /// </summary>
    public class HomeWindow : LowResolution.Home.HomeWindow
    {
        public HomeWindow()
        {
        }

        public HomeWindow(respVerifyOtp res, reqVerifyOtp req, RespGetUserProfile respUser, string country_code) : base(res, req, respUser, country_code)
        {
        }
    }
}
