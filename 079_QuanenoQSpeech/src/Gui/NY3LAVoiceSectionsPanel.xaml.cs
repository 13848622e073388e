/*
 * Code-behind for a panel that lists IPanel as a base. Its constructor only instantiates the
 * elements declared in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Quaneno.QSpeech.Core;
using Quaneno.Tools;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using Quaneno.Bin;

using Quaneno.Gui.Wpf;

namespace Quaneno.QSpeech.Gui
{
    public partial class NY3LAVoiceSectionsPanel : IPanel
    {
        public NY3LAVoiceSectionsPanel()
        {
            InitializeComponent();
        }
    }
}
