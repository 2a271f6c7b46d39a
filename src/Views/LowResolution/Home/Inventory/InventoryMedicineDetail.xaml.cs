/*
 * Code-behind for a detail page that does nothing beyond building the visual tree from its markup,
 * with no handlers or fields.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.LowResolution.Home.Inventory
{
    /// <summary>
    /// Interaction logic for InventoryMedicineDetail.xaml
    /// </summary>
    public partial class InventoryMedicineDetail : System.Windows.Controls.Page
    {
        public InventoryMedicineDetail()
        {
            InitializeComponent();
        }
    }
}
