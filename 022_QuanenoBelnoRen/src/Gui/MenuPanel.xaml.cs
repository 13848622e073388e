/*
 * Code-behind for a user control that only loads its XAML-defined layout.
 */
using Quaneno.BelnoRen.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// MenuPanel.xaml 的互動邏輯
    /// </summary>
    public partial class MenuPanel : UserControl
    {
        #region 建構子
        public MenuPanel()
        {
            InitializeComponent();
        }
        #endregion
    }
}
