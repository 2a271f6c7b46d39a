using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// The Medium home window, showing the High pages.
    /// </summary>
    public class HomeWindow : MediumResolution.Home.HomeWindow
    {
        public HomeWindow()
        {
        }

        public HomeWindow(respVerifyOtp res, reqVerifyOtp req, RespGetUserProfile respUser, string country_code) : base(res, req, respUser, country_code)
        {
        }
    }
}
