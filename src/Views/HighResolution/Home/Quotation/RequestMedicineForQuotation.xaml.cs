/*
 * Code-behind for the medicine quotation request page; it adds nothing beyond loading its XAML
 * layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.HighResolution.Home.Quotation
{
    /// <summary>
    /// Interaction logic for RequestMedicineForQuotation.xaml
    /// </summary>

    public partial class RequestMedicineForQuotation : Page
    {
        public RequestMedicineForQuotation()
        {
            InitializeComponent();
        }
    }
}
