namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// The Low page, showing the Medium MyAccountUpdate.
    /// </summary>
    public class MyAccountView : LowResolution.Home.MyAccountView
    {
        public MyAccountView(string token, string countryCode) : base(token, countryCode)
        {
        }
    }
}
