/*
 * Code-behind for the I/O page that handles three routed commands, each of which sets one option
 * on every I/O row at once. Each handler acts only while Ctrl is held. It reads the new value from
 * the command parameter and walks the page view model's Ios collection, changing only rows whose
 * options are exactly a NormalOptionGroup.
 */
using System.Windows.Input;
using Miviria.Config.Valratra.ViewModel;

namespace Miviria.Config.Valratra.View
{
	/// <summary>
	/// Interaction logic for IoPageView.xaml
	/// </summary>
	public partial class IoPageView
	{
		/// <summary>
		/// Static routed commands; each has a CanExecute handler here that always returns true.
		/// </summary>
		public static readonly ICommand SetAllSink = new RoutedCommand();
		public static readonly ICommand SetAllPullHigh = new RoutedCommand();
		public static readonly ICommand SetAllRegisterPH = new RoutedCommand();


		public IoPageView()
		{
			this.InitializeComponent();
		}

		private void SetAllSink_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void SetAllSink_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// This is a bitwise test of the modifier flags. Ctrl alone, or Ctrl with Shift or Alt,
			// passes; any state without Ctrl leaves every row unchanged.
			if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
			{
				var sink = (Sink)e.Parameter;
				var vm = (IoPageViewModel)this.DataContext;

				foreach(var obj in vm.Ios)
				{
					IoViewModel ioVm = obj as IoViewModel;
					// This is an exact type comparison, so a subclass of NormalOptionGroup or any
					// other option group is skipped rather than cast.
					if (ioVm.Options.GetType() == typeof(NormalOptionGroup))
					{
						((NormalOptionGroup)ioVm.Options).Sink = sink;
					}
				}
			}
		}
		#region PullHigh
		private void SetAllPullHigh_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void SetAllPullHigh_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
			{
				var ph = (bool)e.Parameter;
				var vm = (IoPageViewModel)this.DataContext;

				foreach(var obj in vm.Ios)
				{
					IoViewModel ioVm = obj as IoViewModel;
					if (ioVm.Options.GetType() == typeof(NormalOptionGroup))
					{
						((NormalOptionGroup)ioVm.Options).PullHigh = ph;
					}
				}
			}
		}
		#endregion

		#region RegisterPH
		private void SetAllRegisterPH_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void SetAllRegisterPH_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
			{
				var regPh = (bool)e.Parameter;
				var vm = (IoPageViewModel)this.DataContext;

				foreach(var obj in vm.Ios)
				{
					IoViewModel ioVm = obj as IoViewModel;
					if (ioVm.Options.GetType() == typeof(NormalOptionGroup))
					{
						((NormalOptionGroup)ioVm.Options).RegisterPH = regPh;
					}
				}
			}
		}
		#endregion
	}
}
