using System.Windows;

namespace Quaneno.Gui.UpdateableResource.View
{
    /// <summary>
    /// The updateable-resource tool window; its DataContext is an UpdateableResourceViewModel.
    /// </summary>
    public partial class UpdateableResourceWindow : Window
    {
        public UpdateableResourceWindow()
        {
            InitializeComponent();
        }
    }
}
