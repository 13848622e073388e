/*
 * Code-behind that only loads the panel's markup and adds no handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Gui
{
	/// <summary>
	/// Interaction logic for NY3MAVoiceSectionsPanel.xaml
	/// </summary>
	public partial class NY3MAVoiceSectionsPanel: IPanel
	{
        public NY3MAVoiceSectionsPanel()
        {
            InitializeComponent();
        }
    }
}
