/*
 * Shows dialogs to the user. Four wrappers around the standard MessageBox pass both the message
 * and the product-name caption through ResourceHelper's Replace. They differ only in buttons and
 * icon: error, warning, information, and Yes/No question. A fifth method shows the custom
 * CustomMessageBox dialog through DialogService.
 */
using System.Windows;
using Quaneno.QWriter.Core;
using Q_Writer.Model;
using Q_Writer.View;
using Q_Writer.ViewModel;

namespace Q_Writer {
    public static class MessageBoxService {

        #region MD Method

        public static void ShowError(string message) {
            // The caption is passed through Replace as well, so placeholders in the product name
            // are resolved the same way as in the message.
            MessageBox.Show ( ResourceHelp.ResourceHelper ().Replace ( message ), ResourceHelp.ResourceHelper ().Replace ( QuanenoAssemblyInfo.QuanenoProductName ), MessageBoxButton.OK, MessageBoxImage.Error );
        }
    
        public static void ShowWarning(string message) {
            MessageBox.Show ( ResourceHelp.ResourceHelper ().Replace ( message ), ResourceHelp.ResourceHelper ().Replace ( QuanenoAssemblyInfo.QuanenoProductName ), MessageBoxButton.OK, MessageBoxImage.Warning );
        }
    
        public static void ShowMessage(string message) {
            MessageBox.Show ( ResourceHelp.ResourceHelper ().Replace ( message ), ResourceHelp.ResourceHelper ().Replace ( QuanenoAssemblyInfo.QuanenoProductName ), MessageBoxButton.OK, MessageBoxImage.Information );
        }
    
        /// <summary>
        /// Returns MessageBoxResult.Yes or MessageBoxResult.No, depending on the button the user
        /// picks.
        /// </summary>
        public static MessageBoxResult ShowYesNo(string message) {
            return MessageBox.Show ( ResourceHelp.ResourceHelper ().Replace ( message ), ResourceHelp.ResourceHelper ().Replace ( QuanenoAssemblyInfo.QuanenoProductName ), MessageBoxButton.YesNo, MessageBoxImage.Question );
        }

        #endregion

        #region 自訂義 MessageBox

        /// <summary>
        /// The view model is the state shared with the dialog. The result is its RemindCheck value,
        /// read after ShowDialog returns.
        /// </summary>
        public static bool ShowMessage(QWriter.MessageType messageType, string messages, bool showRemind = false, string remindMessage = "") {
            var obj = new CustomMessageBoxViewModel ( messageType, messages ) {
                ShowRemindCheck = showRemind,
                RemindMessage   = remindMessage
            };

            DialogService.ShowDialog<CustomMessageBox> ( null, obj, true );

            return obj.RemindCheck;
        }

        #endregion
    }
}
