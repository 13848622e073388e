/*
 * Code-behind for the information panel. Whenever the data context changes, it hands the new
 * ViewModel to the validator declared in XAML. When a ComboBox reports a newly added validation
 * error, the handler schedules a refresh of that box's SelectedValue from its binding source.
 */
using Quaneno.BelnoRen.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// InformationPanel.xaml 的互動邏輯
    /// </summary>
    public partial class InformationPanel : UserControl
    {
        #region 建構子
        public InformationPanel()
        {
            InitializeComponent();
            DataContextChanged += (sender, args) =>
            {
                // The cast throws if the data context is set to something other than a ViewModel,
                // while null passes through.
                validator.ViewModel = (ViewModel)DataContext;
            };
        }
        #endregion
        #region 事件
        /// <summary>
        /// 驗證錯誤的事件
        /// </summary>
        private void ValidationOnError(object sender, ValidationErrorEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // 新增
            if (e.Action == ValidationErrorEventAction.Added)
            {
                // The refresh is queued at Render priority so it runs after the current validation
                // pass. UpdateTarget then rewrites the ComboBox from the source value instead of
                // the rejected entry. A sender that is not a ComboBox is ignored.
                cmb?.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    BindingExpressionBase binding = BindingOperations.GetBindingExpressionBase(cmb, Selector.SelectedValueProperty);
                    // 檢查
                    if (binding == null)
                    {
                        return;
                    }

                    binding?.UpdateTarget();
                }), DispatcherPriority.Render);
            }
        }
        #endregion
    }
}
