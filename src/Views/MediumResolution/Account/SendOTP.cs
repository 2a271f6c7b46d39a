namespace SelsaVel.Views.MediumResolution.Account
{
    /// <summary>
    /// The Low page, for Medium and High screens: it goes on to the Medium VerifyOTP.
    /// </summary>
    public class SendOTP : LowResolution.Account.SendOTP
    {
    }
}
