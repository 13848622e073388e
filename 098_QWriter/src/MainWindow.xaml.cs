/*
 * Code-behind for the main window. It sets the unlock flags and passwords, lets the window be
 * dragged and minimized, and switches language from the menu buttons. It starts the writing-time
 * status once the content is rendered. Each unlock override runs the base handler first, then the
 * matching ApplicationInfo unlock method.
 */
using System.Windows;
using System.Windows.Input;
using Quaneno.Bin.Core;
using Quaneno.Gui.Wpf;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Web.Plugin;
using Q_Writer.ViewModel;

namespace Q_Writer {
    public partial class MainWindow {
        #region Constructor

        public MainWindow() {
            // Set before InitializeComponent, so they already hold these values while the XAML is
            // loaded.
            UnlockEnable = true;
            UserEngineeringUnlockEnable = true;
            IsSupportQuanenoUnlockKey = true;

            UnlockPassword = QWriter.ApplicationInfo.LockerPassword;
            UserEngineeringUnlockPassword = QWriter.ApplicationInfo.UserLockerPassword;

            InitializeComponent ();

            // View models are cleaned up when the window starts closing.
            Closing += (s, e) => ViewModelLocator.Cleanup ();
        }

        #endregion

        #region Method

        private void LayoutRoot_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // state is checked first.
            if ( e.LeftButton == MouseButtonState.Pressed ) {
                DragMove ();
            }
        }

        private void MinButtonBase_OnClick(object sender, RoutedEventArgs e) {
            WindowState = WindowState.Minimized;
        }

        private void Language_OnClick(object sender, RoutedEventArgs e) {
            // Tw selects ZhTw, Ch selects ZhCn, and any other sender falls through to EnUs.
            LanguageService.SetLanguage ( sender == Tw ? LanguageMessage.ZhTw : sender == Ch ? LanguageMessage.ZhCn : LanguageMessage.EnUs );
        }

        private void TextBox_OnPreviewDragOver(object sender, DragEventArgs e) {
            // Marking drag-over as handled stops the TextBox's own text drag logic from setting
            // the drop effect.
            e.Handled = true;
        }

        #endregion

        protected override void OnContentRendered(System.EventArgs e) {
            base.OnContentRendered ( e );

            // Start writing time
            DeviceService.UpdateStatus ( new WritingTimeAction () );
        }

        protected override void OnApplicationUnlock() {
            base.OnApplicationUnlock ();

            QWriter.ApplicationInfo.Unlock ();
        }

        protected override void OnQuanenoInternalEngineeringApplicationUnlock() {
            base.OnQuanenoInternalEngineeringApplicationUnlock ();

            QWriter.ApplicationInfo.QuanenoInternalEngineerUnlock ();
        }

        protected override void OnUserEngineeringApplicationUnlock() {
            base.OnUserEngineeringApplicationUnlock ();

            QWriter.ApplicationInfo.UserEngineerUnlock ();
        }
    }
}
