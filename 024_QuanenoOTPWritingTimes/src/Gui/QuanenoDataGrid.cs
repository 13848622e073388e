/*
 * Abstract DataGrid base whose subclasses name a default sort property. It keeps the current sort
 * property and direction. Each user sort resets them to the defaults, then takes the clicked bound
 * column's binding path and direction. When ItemsSource changes, it adds a sort description built
 * from them to the collection's default view and shows the arrow on the matching column. It also
 * mirrors the selection into a bindable list, copies DataContext onto the columns, and sizes rows
 * so that RowCounter rows fill the grid's height.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.OTP_Writing_Times.Factory;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// QuanenoDataGrid
    /// </summary>
    public abstract class QuanenoDataGrid : DataGrid
    {
        /// <summary>
        /// SelectedItemsListProperty
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty =
         DependencyProperty.Register(nameof(SelectedItemsList), typeof(System.Collections.IList), typeof(QuanenoDataGrid),
             new PropertyMetadata(null));

        /// <summary>
        /// SortDirectionProperty
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register(nameof(SortDirection), typeof(System.ComponentModel.ListSortDirection), typeof(QuanenoDataGrid),
            new PropertyMetadata(System.ComponentModel.ListSortDirection.Descending));

        /// <summary>
        /// SortDirectionDefaultValueProperty
        /// </summary>
        public static readonly DependencyProperty SortDirectionDefaultValueProperty =
            DependencyProperty.Register(nameof(SortDirectionDefaultValue), typeof(System.ComponentModel.ListSortDirection), typeof(QuanenoDataGrid),
            new PropertyMetadata(System.ComponentModel.ListSortDirection.Descending));

        /// <summary>
        /// RowCounterProperty
        /// </summary>
        public static readonly DependencyProperty RowCounterProperty =
            DependencyProperty.Register(nameof(RowCounter), typeof(int), typeof(QuanenoDataGrid),
            new PropertyMetadata(11));

        /// <summary>
        /// PropertyDefaultValue
        /// </summary>
        protected abstract string PropertyDefaultValue { get; }
        /// <summary>
        /// ViewModel
        /// </summary>
        protected ViewModel ViewModel { get; private set; }

        /// <summary>
        /// QuanenoDataGrid
        /// </summary>
        protected QuanenoDataGrid()
        {
            // This calls the abstract PropertyDefaultValue from the base constructor, before any
            // derived constructor body runs. It works because the overrides here return literals.
            InitializeProperty();
            DataContextChanged += DataContext_Changed;
            // SelectedItems is read-only. Copying its reference into SelectedItemsList on each
            // selection change lets a binding read the selection.
            SelectionChanged += (c, e) => SelectedItemsList = SelectedItems;
        }

        private void InitializeProperty()
        {
            Property = PropertyDefaultValue;
        }

        /// <summary>
        /// 选中项列表
        /// </summary>
        public System.Collections.IList SelectedItemsList
        {
            get => (System.Collections.IList)GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }

        private void DataContext_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This is null when the new data context is not a ViewModel.
            ViewModel = e.NewValue as ViewModel;

            // Columns do not take the grid's DataContext on their own, so it is set on each column
            // so that column bindings can reach the view model.
            foreach (var column in Columns)
            {
                column.SetValue(FrameworkElement.DataContextProperty, e.NewValue);
            }
        }

        /// <summary>
        /// 默认排序依据
        /// </summary>
        protected string Property { get; private set; }

        /// <summary>
        /// 默认排序方向
        /// </summary>
        public System.ComponentModel.ListSortDirection SortDirection
        {
            get => (System.ComponentModel.ListSortDirection)GetValue(SortDirectionProperty);
            set => SetValue(SortDirectionProperty, value);
        }

        /// <summary>
        /// 默认排序方向默认值
        /// </summary>
        public System.ComponentModel.ListSortDirection SortDirectionDefaultValue
        {
            get => (System.ComponentModel.ListSortDirection)GetValue(SortDirectionDefaultValueProperty);
            set => SetValue(SortDirectionDefaultValueProperty, value);
        }

        /// <summary>
        /// OnSorting
        /// </summary>
        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            // base.OnSorting runs first so the column's SortDirection already holds the new
            // direction when it is read below.
            base.OnSorting(eventArgs);
            // Resetting to the defaults first means a column that is not bound, has no binding
            // path, or has no direction leaves the grid on the default sort.
            Property = PropertyDefaultValue;
            SortDirection = SortDirectionDefaultValue;
            if (eventArgs.Column is DataGridBoundColumn boundColumn)
            {
                if (boundColumn.SortDirection.HasValue)
                {
                    if (boundColumn.Binding is Binding binding)
                    {
                        // For example, clicking a column bound to "Name" makes Property "Name" and
                        // takes that column's new direction. The next ItemsSource change then
                        // sorts by it.
                        Property = binding.Path.Path;
                        SortDirection = boundColumn.SortDirection.Value;
                    }
                }
            }
        }

        /// <summary>
        /// OnItemsSourceChanged
        /// </summary>
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // GetDefaultView returns null for a null source, so clearing ItemsSource adds nothing.
            // Otherwise one description is appended to the new view's existing ones.
            System.Windows.Data.CollectionViewSource.GetDefaultView(newValue)?.SortDescriptions.Add(new System.ComponentModel.SortDescription(Property, SortDirection));
            foreach (var dataGridColumn in Columns.OfType<DataGridBoundColumn>())
            {
                if (dataGridColumn.Binding is Binding binding)
                {
                    // The first column bound to the sort property gets the header arrow. The
                    // return stops the loop at that match.
                    if (binding.Path.Path == Property)
                    {
                        dataGridColumn.SortDirection = SortDirection;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// RowCounterProperty
        /// </summary>
        public int RowCounter
        {
            get => (int)GetValue(RowCounterProperty);
            set => SetValue(RowCounterProperty, value);
        }

        /// <summary>
        /// 绘制时候的回调函数
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            DataGridColumnHeadersPresenter columnHeadersPresenter = DependencyFactory.GetFirstChildOfTypes<DataGridColumnHeadersPresenter>(this);
            // 2.5 is taken off the height before dividing. Below that there is nothing to share
            // out, so sizes are left as they are.
            if (ActualHeight >= 2.5)
            {
                if (columnHeadersPresenter == null)
                {
                    // With no header presenter, header and rows split the height evenly. For
                    // example, ActualHeight 222.5 and RowCounter 11 give (222.5 - 2.5) / 11 = 20
                    // for each.
                    ColumnHeaderHeight = System.Math.Round((ActualHeight - 2.5) / RowCounter, 3);
                    RowHeight = System.Math.Round((ActualHeight - 2.5) / RowCounter, 3);
                }
                else
                {
                    // When there is a header presenter, it is subscribed during render, and row
                    // height is recalculated whenever the header's size changes.
                    columnHeadersPresenter.SizeChanged += (sender, args) =>
                    {
                        var rowHeight = ActualHeight - columnHeadersPresenter.ActualHeight - 2.5;
                        // This skips when the header takes up all of the height.
                        if (rowHeight <= 0)
                            return;
                        // The header counts as one of the RowCounter rows. For example,
                        // ActualHeight 222.5, header 30 and RowCounter 11 give 190 / 10 = 19.
                        RowHeight = System.Math.Round((rowHeight) / (RowCounter - 1), 3);
                    };
                }
            }
            base.OnRender(drawingContext);
        }
    }
}
