/*
 * Code-behind with no logic of its own; the constructor only builds the UI declared in
 * LeastQuotationPrice.xaml.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.MediumResolution.Home.Quotation
{
    /// <summary>
    /// Interaction logic for LeastQuotationPrice.xaml
    /// </summary>
    public partial class LeastQuotationPrice : Page
    {
        public LeastQuotationPrice()
        {
            InitializeComponent();
        }
    }
}
