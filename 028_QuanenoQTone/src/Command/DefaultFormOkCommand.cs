/*
 * Handles OK on the form-initialization dialog by opening a main window for the chosen chip series
 * on a new STA thread that runs its own dispatcher loop. The dialog form, kept in _form, is shared
 * by every such window: it owns OpenWindows, FormCount and the OK button state, and each change to
 * them is sent to the form's dispatcher because the window threads do not own it. The OK button is
 * disabled on OK and enabled again when the new window first renders. Closing a window shuts its
 * thread down and removes it from the form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

using Quaneno.Gui.Wpf;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// 폼 초기화 다이얼로그에서 OK 버튼을 누른 결과로 실행될 행위를 표현하는 클래스 입니다.
    /// </summary>
    internal class DefaultFormOkCommand : ICommands
    {
        /// <summary>
        /// Read by the thread and its handlers through this instance when they run, not copied when
        /// they are attached.
        /// </summary>
        private DefaultForm _form;

        public override void Execute( object parameter )
        {
            // The parameter is an array of the form and the chip series; the series is cast
            // directly, so the second element must be a ChipSeries, while a first element that is
            // not a DefaultForm skips opening.
            var e = parameter as object[];
            if( e != null )
            {
                _form = e[0] as DefaultForm;
                var chipSeries = (ChipSeries)e[1];

                if( _form != null )
                {
                    // Disabling the button keeps a second OK from starting another window until
                    // the ContentRendered handler enables it again.
                    _form.ButtonIsEnabled = false;
                    // The chosen series is recorded through GuiFactory before the window thread
                    // starts.
                    GuiFactory.RecordLastSeries( chipSeries );
                    OpenNewTool( chipSeries );
                }
            }
        }

        /// <summary>
        /// 메인 UI 를 별도의 스레드를 이용해 오픈합닏.
        /// </summary>
        /// <param name="chipSeries"></param>
        private void OpenNewTool( ChipSeries chipSeries )
        {
            // Everything in this delegate runs on the new thread, which becomes the window's UI
            // thread; the view model and window are created here so they belong to its dispatcher.
            var thread = new System.Threading.Thread( delegate()
                                                        {
                                                            // The thread starts in the form's current culture,
                                                            // copied by LCID.
                                                            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo( _form.CultureInfo.LCID );
                                                            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo( _form.CultureInfo.LCID );

                                                            var viewModel = new ViewModel( chipSeries );
                                                            // A culture change raised by this view model goes to
                                                            // the form's thread, which stores it and then posts
                                                            // it to every open window through that window's own
                                                            // dispatcher, since each window lives on its own
                                                            // thread.
                                                            viewModel.CultureInfoChange += delegate( object sender, CultureInfoEventArgs args )
                                                                                            {
                                                                                                _form.Dispatcher.BeginInvoke( new System.Action( delegate
                                                                                                                                            {
                                                                                                                                                _form.CultureInfo = new CultureInfo( args.CultureInfo.LCID );
                                                                                                                                                foreach( var window in _form.OpenWindows )
                                                                                                                                                {
                                                                                                                                                    // capturedWindow gives each queued delegate its own
                                                                                                                                                    // copy of the loop entry to read when it runs later.
                                                                                                                                                    var capturedWindow = window;
                                                                                                                                                    window.Key.Dispatcher.BeginInvoke( new System.Action( delegate
                                                                                                                                                                                                    {
                                                                                                                                                                                                        capturedWindow.Value.CultureInfo = new CultureInfo( args.CultureInfo.LCID );
                                                                                                                                                                                                    } ), System.Windows.Threading.DispatcherPriority.Send );
                                                                                                                                                }
                                                                                                                                            } ), System.Windows.Threading.DispatcherPriority.Send );
                                                                                            };

                                                            var mainWindowBase = ChipSeriesWords.GetWindow( chipSeries );
                                                            // DataContext is set before Show, so the window
                                                            // appears already bound to this view model.
                                                            mainWindowBase.DataContext = viewModel;
                                                            mainWindowBase.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                                                            // The window is registered before Show so the
                                                            // culture broadcast and the Closed cleanup can find
                                                            // it. OpenWindows is changed only on the form's
                                                            // thread, so the entry is added through the form's
                                                            // dispatcher and this thread waits for it.
                                                            _form.Dispatcher.Invoke( new System.Action( () => _form.OpenWindows.Add( mainWindowBase, viewModel ) ), System.Windows.Threading.DispatcherPriority.Send );
                                                            // Show returns at once; the window is drawn and
                                                            // ContentRendered fires only after Dispatcher.Run
                                                            // below starts this thread's loop, which is why
                                                            // handlers attached after Show still see it.
                                                            mainWindowBase.Show();

                                                            // Messages may be raised on any thread, so each is
                                                            // marshalled to the window's dispatcher. An active
                                                            // window shows it at once as an error or warning
                                                            // box; otherwise it is queued in ErrorMessage or
                                                            // WarningMessage for the focus handler below.
                                                            viewModel.MessageChanged += delegate( object sender, MessageEventArgs<string> args )
                                                                                        {
                                                                                            mainWindowBase.Dispatcher.BeginInvoke( new System.Action( delegate
                                                                                                                                        {
                                                                                                                                            if( mainWindowBase.IsActive )
                                                                                                                                            {
                                                                                                                                                if( args.IsErrorMessage ) MessageBoxFactory.ErrorMessageBoxShow( mainWindowBase, args.Message, System.Windows.MessageBoxButton.OK );
                                                                                                                                                else MessageBoxFactory.WarningMessageBoxShow( mainWindowBase, args.Message );
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                if( args.IsErrorMessage ) viewModel.ErrorMessage.Add( args.Message );
                                                                                                                                                else viewModel.WarningMessage.Add( args.Message );
                                                                                                                                            }
                                                                                                                                        } ), System.Windows.Threading.DispatcherPriority.Send );
                                                                                        };

                                                            // Whenever keyboard focus enters or leaves the
                                                            // window, queued errors and then queued warnings are
                                                            // each shown in one box. Each list is cleared before
                                                            // its box opens, so a message that arrives while a
                                                            // box is up stays queued for a later focus change.
                                                            mainWindowBase.IsKeyboardFocusWithinChanged += delegate
                                                                                                            {
                                                                                                                if( viewModel.ErrorMessage.Count != 0 )
                                                                                                                {
                                                                                                                    // The separator is added only once the text is
                                                                                                                    // non-empty, so queued "A", "B" and "C" become
                                                                                                                    // "A\nB\nC" with no leading break.
                                                                                                                    var errorMessage =
                                                                                                                            viewModel.ErrorMessage.Aggregate( string.Empty, ( current, message ) => current + ( ( current != string.Empty ? "\n" : string.Empty ) + message ) );
                                                                                                                    viewModel.ErrorMessage.Clear();
                                                                                                                    MessageBoxFactory.ErrorMessageBoxShow( mainWindowBase, errorMessage, System.Windows.MessageBoxButton.OK );
                                                                                                                }

                                                                                                                if( viewModel.WarningMessage.Count != 0 )
                                                                                                                {
                                                                                                                    var warningMessage =
                                                                                                                            viewModel.WarningMessage.Aggregate( string.Empty, ( current, message ) => current + ( ( current != string.Empty ? "\n" : string.Empty ) + message ) );
                                                                                                                    viewModel.WarningMessage.Clear();
                                                                                                                    MessageBoxFactory.WarningMessageBoxShow( mainWindowBase, warningMessage );
                                                                                                                }
                                                                                                            };


                                                            // Closing ends this thread: InvokeShutdown stops the
                                                            // loop so Dispatcher.Run returns, the view model is
                                                            // disposed, and the form drops the window and lowers
                                                            // FormCount on its own thread.
                                                            mainWindowBase.Closed += delegate
                                                                                        {
                                                                                            mainWindowBase.Dispatcher.InvokeShutdown();
                                                                                            viewModel.Dispose();
                                                                                            _form.Dispatcher.BeginInvoke( new System.Action( delegate
                                                                                                                {
                                                                                                                    if( _form.OpenWindows.ContainsKey( mainWindowBase ) ) _form.OpenWindows.Remove( mainWindowBase );
                                                                                                                    _form.FormCount--;
                                                                                                                } ), System.Windows.Threading.DispatcherPriority.Send );
                                                                                        };

                                                            // The first render re-enables the form's OK button
                                                            // and raises FormCount on the form's thread; the New
                                                            // command then runs on the window when the view
                                                            // model has it and CanExecute allows.
                                                            mainWindowBase.ContentRendered += delegate
                                                                                                {
                                                                                                    _form.Dispatcher.BeginInvoke( new System.Action(
                                                                                                                                              () =>
                                                                                                                                              {
                                                                                                                                                  _form.ButtonIsEnabled = true;
                                                                                                                                                  _form.FormCount++;
                                                                                                                                              } ), System.Windows.Threading.DispatcherPriority.Send );

                                                                                                    if( viewModel.Commands.ContainsKey( MenuItemType.New ) && viewModel.Commands[MenuItemType.New].Command.CanExecute( mainWindowBase ) )
                                                                                                        viewModel.Commands[MenuItemType.New].Command.Execute( mainWindowBase );
                                                                                                };
                                                            // Blocks here pumping this thread's messages until
                                                            // the Closed handler calls InvokeShutdown; the
                                                            // thread then ends.
                                                            System.Windows.Threading.Dispatcher.Run();
                                                        } );

            // Application does not track windows on other threads, so in this mode the process
            // keeps running after the main thread's windows close, until Shutdown is called
            // explicitly.
            System.Windows.Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            // WPF windows need an STA thread; creating the window on an MTA thread fails.
            thread.SetApartmentState( System.Threading.ApartmentState.STA );
            thread.Start();
        }
    }
}
