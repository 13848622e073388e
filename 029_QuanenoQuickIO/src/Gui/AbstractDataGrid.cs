/*
 * Sizes a DataGrid so that its header and every row share the control's height equally. On each
 * render, the height minus a 2.5 margin is divided by RowCounter, and the result is used for both
 * ColumnHeaderHeight and RowHeight. Changing RowCounter forces a layout pass, and the next render
 * then applies the new share.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Quaneno.Tools;

namespace Quaneno.Quick_IO.Gui
{
    public abstract class AbstractDataGrid : DataGrid
    {
        public static DependencyProperty RowCounterProperty =
            DependencyProperty.Register("RowCounter", typeof(int), typeof(AbstractDataGrid),
                new PropertyMetadata(2, AnyChange));

        /// <summary>
        /// 行计数
        /// 1. 如果设置标题不可见，高度自动设置为整数行
        /// </summary>
        public int RowCounter
        {
            get => (int)GetValue(RowCounterProperty);
            set => SetValue(RowCounterProperty, value);
        }
        
        private static void AnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = d as DataGrid;
            dataGrid?.UpdateLayout();
        }

        protected AbstractDataGrid()
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (ActualHeight >= 2.5)
            {
                // Example: an ActualHeight of 102.5 with RowCounter 2 gives 100 / 2 = 50 for the
                // header and each row, rounded to three decimals. A height below 2.5 leaves both
                // sizes as they were.
                ColumnHeaderHeight = Math.Round((ActualHeight - 2.5) / RowCounter, 3,
                    MidpointRounding.AwayFromZero);
                RowHeight = Math.Round((ActualHeight - 2.5) / RowCounter, 3, MidpointRounding.AwayFromZero);
            }

            base.OnRender(drawingContext);
        }
    }
}
