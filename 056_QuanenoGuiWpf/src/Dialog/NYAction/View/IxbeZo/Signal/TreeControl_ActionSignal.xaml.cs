/*
 * Lets a tree item be dragged out as a copy: leaving a text block with the left button held starts
 * a drag carrying its data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Gui.Wpf.Core;

namespace Quaneno.Gui.Wpf.Dialog.NYAction.View.IxbeZo.Signal
{
    /// <summary>
    /// TreeControl_ActionSignal.xaml 的互動邏輯
    /// </summary>
    public partial class TreeControl_ActionSignal
    {
        public TreeControl_ActionSignal()
        {
            InitializeComponent();
            
        }
        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.Source is TextBlock tb)
                {
                    // DoDragDrop runs a modal drag loop and returns only when the drop ends or is
                    // cancelled.
                    DragDrop.DoDragDrop(tb, tb.DataContext, DragDropEffects.Copy);
                }
            }
        }



    }
}
