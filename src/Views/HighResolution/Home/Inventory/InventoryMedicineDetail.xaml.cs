/*
 * Code-behind for the inventory medicine detail page; the constructor only builds the XAML layout
 * and adds no handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.HighResolution.Home.Inventory
{
    /// <summary>
    /// Interaction logic for InventoryMedicineDetail.xaml
    /// </summary>
    public partial class InventoryMedicineDetail : Page
    {
        public InventoryMedicineDetail()
        {
            InitializeComponent();
        }
    }
}
