/*
 * Code-behind for a data-grid panel that exposes a select-all flag and a select-all command as
 * bindable properties. When one of its text boxes reports a validation error, the box is refreshed
 * from its bound source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public partial class ExportQioDataGridPanel : AbstractDataGrid
    {
        public static DependencyProperty SelectAllItemProperty = DependencyProperty.Register("SelectAllItem", typeof(bool), typeof(ExportQioDataGridPanel), new PropertyMetadata(false));
        public bool SelectAllItem
        {
            get { return (bool)GetValue(SelectAllItemProperty); }
            set { SetValue(SelectAllItemProperty, value); }
        }

        public static DependencyProperty SelectAllItemCommandProperty = DependencyProperty.Register("SelectAllItemCommand", typeof(ICommand), typeof(ExportQioDataGridPanel), new PropertyMetadata(null));
        public ICommand SelectAllItemCommand
        {
            get { return (ICommand)GetValue(SelectAllItemCommandProperty); }
            set { SetValue(SelectAllItemCommandProperty, value); }
        }

        public ExportQioDataGridPanel() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When a validation error is added to a TextBox, this queues UpdateTarget on its Text
        /// binding, so the box shows the bound source value again instead of the rejected text. The
        /// call goes through the dispatcher at Render priority and runs after the error
        /// notification completes. Removed errors and senders that are not a TextBox are ignored.
        /// </summary>
        private void ValidationOnError(object sender, ValidationErrorEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                if (e.Action.Equals(ValidationErrorEventAction.Added))
                {
                    textBox?.Dispatcher?.BeginInvoke(DispatcherPriority.Render, (System.Action)delegate ()
                    {
                        BindingOperations.GetBindingExpressionBase(textBox, TextBox.TextProperty)?.UpdateTarget();
                    });
                }
            }
        }
    }
}
