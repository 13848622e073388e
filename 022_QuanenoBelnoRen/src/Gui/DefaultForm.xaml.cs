using System.Windows;
using System.Windows.Input;
using Quaneno.BelnoRen.Commands;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// DefaultForm 主視窗：功能表、檔案與轉換資訊；拖放檔案即開啟
    /// </summary>
    public partial class DefaultForm : Window
    {
        #region 建構子
        public DefaultForm()
        {
            InitializeComponent();
            // The menu shortcuts (F1 About, F2 Open, ...) work on the whole window. Q-Writer takes
            // the window as its parameter, as from the menu; the other commands take none.
            DataContextChanged += (sender, args) =>
            {
                InputBindings.Clear();
                if (!(DataContext is ViewModel viewModel)) return;
                foreach (var item in viewModel.MenuItems.Values)
                {
                    if (item.Command != null && item.InputGesture != null)
                        InputBindings.Add(new InputBinding(item.Command, item.InputGesture) { CommandParameter = item.Command is QWriterCommand ? this : null });
                }
            };
        }
        #endregion
        #region 事件
        /// <summary>
        /// A dropped file is opened as if it had been chosen in the open dialog; only the first of
        /// several files is used.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0)
            {
                new OpenCommand().Execute(files[0]);
            }
        }
        #endregion
    }
}
