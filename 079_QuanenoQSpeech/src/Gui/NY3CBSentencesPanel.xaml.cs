/*
 * Markup-backed NY3Panel subclass with no behavior in code.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.QSpeech.Core;
using Quaneno.Tools;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using Quaneno.Bin;

using Quaneno.Gui.Wpf;


namespace Quaneno.QSpeech.Gui
{
    public partial class NY3CBSentencesPanel : NY3Panel
    {
        public NY3CBSentencesPanel()
        {
            // Loads the XAML layout and assigns named elements to their fields, so it must precede
            // any access to them.
            InitializeComponent();
        }
    }
}
