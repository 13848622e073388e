/*
 * A matrix panel whose content is loaded from its XAML.
 */
namespace Quaneno.QTone.Gui
{
    public partial class NY2CAAloneMatrixPanel : NY2AloneMatrixPanel
    {
        public NY2CAAloneMatrixPanel()
        {
            InitializeComponent();
        }
    }
}
