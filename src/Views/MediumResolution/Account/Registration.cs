using SelsaVel.Models.Accounts.Otp;

namespace SelsaVel.Views.MediumResolution.Account
{
    /// <summary>
    /// The Low page, for Medium and High screens.
    /// </summary>
    public class Registration : LowResolution.Account.Registration
    {
        public Registration(string accessToken, reqVerifyOtp req, string countryCode, string countryId) : base(accessToken, req, countryCode, countryId)
        {
        }
    }
}
