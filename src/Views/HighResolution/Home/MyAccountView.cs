namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// The Low page, showing the High MyAccountUpdate.
    /// </summary>
    public class MyAccountView : LowResolution.Home.MyAccountView
    {
        public MyAccountView(string token, string countryCode) : base(token, countryCode)
        {
        }
    }
}
