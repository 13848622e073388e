/*
 * Code-behind for a XAML panel that loads its markup and inherits everything else from
 * NY4AloneMatrixPanel.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    public partial class NY4ABAloneMatrixPanel : NY4AloneMatrixPanel
    {
        public NY4ABAloneMatrixPanel()
        {
            InitializeComponent();
        }
    }
}
