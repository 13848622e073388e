using Quaneno.Gui.Collections;
using Quaneno.Bin.Collections;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Struct;
using Quaneno.Bin.Core.Options;
using System.Windows;
using System.Windows.Controls;
using Quaneno.QSpeech.Core.Entiy;

namespace Quaneno.QSpeech.Gui
{
    public partial class NY4ABAloneMatrixPanel : NY4AloneMatrixPanel
    {
        /// <summary>
        /// Matrix panel for A/B test results; its behaviour comes from NY4AloneMatrixPanel, and the
        /// markup adds no content.
        /// </summary>
        public NY4ABAloneMatrixPanel()
        {
            InitializeComponent();
        }
    }
}
