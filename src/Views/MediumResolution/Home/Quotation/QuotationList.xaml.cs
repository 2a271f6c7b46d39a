/*
 * Code-behind with no logic of its own; the constructor only builds the UI declared in
 * QuotationList.xaml.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.MediumResolution.Home.Quotation
{
    /// <summary>
    /// Interaction logic for QuotationList.xaml
    /// </summary>
    public partial class QuotationList : Page
    {
        public QuotationList()
        {
            InitializeComponent();
        }
    }
}
