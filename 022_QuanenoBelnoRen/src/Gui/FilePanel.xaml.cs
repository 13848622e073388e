/*
 * Code-behind for a user control that only loads its XAML-defined layout.
 */
using Quaneno.BelnoRen.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// FilePanel.xaml 的互動邏輯
    /// </summary>
    public partial class FilePanel : UserControl
    {
        #region 建構子
        public FilePanel()
        {
            InitializeComponent();
        }
        #endregion
    }
}
