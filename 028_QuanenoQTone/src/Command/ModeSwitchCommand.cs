/*
 * Refreshes a window after a mode change: a new thread only queues the work on the window's
 * dispatcher at Send priority and then ends, so the tab changes still run on the window's own
 * thread. Parameters that are not a Window are ignored.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Command
{
	/// <summary>
	/// 옵션창의 모드 선택에 의해 호출될 핸들러 입니다.
	/// </summary>
	internal class ModeSwitchCommand : ICommands
	{
		public override void Execute( object parameter )
		{
			var window = parameter as Window;

			if( window != null )
			{
				var thread = new Thread( delegate()
					                                                       {
						                                                       window.Dispatcher.BeginInvoke( new System.Action( delegate
						                                                                                                  {
																							  // This culture change applies to the window's thread
																							  // and stays after the work ends.
																							  Thread.CurrentThread.CurrentCulture = new CultureInfo( "en-US" );
																							  Thread.CurrentThread.CurrentUICulture = new CultureInfo( "en-US" );

																							  // The wait cursor covers rebuilding the
																							  // Sentences_2nd and Options tabs and reinitializing
																							  // the pin tabs, and is set back to Arrow afterwards.
																							  Mouse.OverrideCursor = Cursors.Wait;
							                                                                 GuiFactory.ChangeTabItem( window, MenuItemType.Sentences_2nd );
							                                                                 GuiFactory.ChangeTabItem( window, MenuItemType.Options );
							                                                                 GuiFactory.InitializationPinTabItem( window );
							                                                                 Mouse.OverrideCursor = Cursors.Arrow;
						                                                                 } ), System.Windows.Threading.DispatcherPriority.Send );
					                                                       } );

				thread.Start();
			}
		}
	}
}
