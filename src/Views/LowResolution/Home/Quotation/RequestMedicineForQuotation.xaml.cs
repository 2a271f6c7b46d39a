/*
 * Code-behind for a request page that only loads the visual tree defined in its markup and holds
 * no handlers or state.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.LowResolution.Home.Quotation
{
    /// <summary>
    /// Interaction logic for RequestMedicineForQuotation.xaml
    /// </summary>
    public partial class RequestMedicineForQuotation : System.Windows.Controls.Page
    {
        public RequestMedicineForQuotation()
        {
            InitializeComponent();
        }
    }
}
