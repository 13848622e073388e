/*
 * Builds a view model from the given config and sets it as the DataContext. It then binds each
 * command's key gesture to the window, passing the window as the command parameter, and registers
 * a language data provider resource before the XAML loads. After the first render it opens the
 * file path held by the view model. On closing it disposes the DataContext, and any mouse down
 * commits pending data grid edits.
 */
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui
{
    /// <summary>
    /// FilterSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class FilterSettingWindow : Window
    {
        private static readonly DependencyProperty HertzProperty = DependencyProperty.Register(
            nameof(Hertz), typeof(double), typeof(FilterSettingWindow), new PropertyMetadata(-1.0));
        private static readonly DependencyProperty DecibelProperty = DependencyProperty.Register(
            nameof(Decibel), typeof(double), typeof(FilterSettingWindow), new PropertyMetadata(1.0));

        private double Hertz
        {
            set { SetValue(HertzProperty, value); }
        }

        private double Decibel
        {
            set { SetValue(DecibelProperty, value); }
        }

        public FilterSettingWindow(FilterSettingConfig config)
        {
            AudioFilterSettingViewModel viewModel = new AudioFilterSettingViewModel(config);
            this.DataContext = viewModel;

            foreach (var Command in viewModel.Commands.Where(Command => Command.Value.InputGesture != null))
            {
                // The cast goes through object, so a gesture that is not a KeyGesture throws
                // InvalidCastException here.
                var Gesture = (KeyGesture)(object)Command.Value.InputGesture;
                this.InputBindings.Add(new KeyBinding(Command.Value.Command, Gesture) { CommandParameter = this });
            }

            // The resource is added only if absent, and before InitializeComponent so that XAML
            // lookups made during loading can find it.
            if (!this.Resources.Contains("QuanenoAudioGuiXmlLanguageDataProvider"))
            {
                this.Resources.Add("QuanenoAudioGuiXmlLanguageDataProvider", viewModel.XmlLanguageDataProvider);
            }

            this.InitializeComponent();

            // ContentRendered runs after the window has been drawn, so the file opens behind a
            // visible window.
            this.ContentRendered += (sender, args) => 
            {
                // Window が描画されてからファイルを開く
                if (!string.IsNullOrEmpty(viewModel.FilePath.Value))
                {
                    // Drops stay blocked while the file opens; the finally block re-enables them
                    // and restores the cursor even when Open throws, whose exceptions are
                    // swallowed.
                    viewModel.AllowDrop = false;

                    Cursor PrevCursor = Mouse.OverrideCursor;
                    try
                    {
                        // Read from file
                        if (!viewModel.Open(viewModel.FilePath.Value))
                        {
                            // File open error
                            Mouse.OverrideCursor = PrevCursor;

                            // The cursor is restored just above so the message box is not shown
                            // under the override cursor.
                            MessageFactory.MessageBoxShow(
                                this, ErrorCode.E0004, viewModel.Config.BackupFilePath);
                        }
                    }
                    catch (Exception) { }
                    finally
                    {
                        viewModel.AllowDrop = true;
                        Mouse.OverrideCursor = PrevCursor;
                    }
                }
            };
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            (DataContext as IDisposable)?.Dispose();
        }

        /// <summary>
        /// データグリッド。
        /// </summary>
        protected DataGrid AudioFilterDataGrid { get; private set; }

        /// <summary>
        /// マウスボタンを押下した際に発生する。
        /// </summary>
        /// <param name="e">対象のマウス イベント データ。</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // The grid is found once and cached; if none is found, the search repeats on the next
            // mouse down.
            if (null == AudioFilterDataGrid)
            {
                AudioFilterDataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this);
            }
            // Clicking anywhere in the window commits an edit still pending in the grid.
            AudioFilterDataGrid?.CommitEdit();
        }
    }
}
