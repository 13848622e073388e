/*
 * Main window code-behind that adds two ways to unlock engineering features. Ctrl+Shift+Alt+Y runs
 * a BlockLocker check on a worker task, and if the check passes it unlocks the ProjectViewModel.
 * Five quick Ctrl-clicks near the image's lower-left corner open UnlockWindow. The unlocked flag
 * keeps the key path from repeating.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Quaneno.Assembly.UI.ViewModel;
using Quaneno.Gui;
using Quaneno.Gui.Wpf;
using Quaneno.Security;

namespace Quaneno.Assembly.UI.Gui
{
	public partial class MainWindow : MainWindowBase
	{
		int clickImageCount;
		long lastClickImage;
		bool unlocked;
		private KeyGesture unlockQuanenoEngineeringEnableKeys = new KeyGesture(Key.Y, ModifierKeys.Shift | ModifierKeys.Control | ModifierKeys.Alt);

		public MainWindow()
		{
			InitializeComponent();
			UnlockEnable = true;
			UnlockPassword = "<UNLOCK_PASSWORD>";
		}

		protected override void OnApplicationUnlock()
		{
			base.OnApplicationUnlock();

			var context = (ProjectViewModel)DataContext;
			context.Unlock();
			unlocked = true;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (unlockQuanenoEngineeringEnableKeys.Matches(null, e))
			{
				if (unlocked) return;

				var unlocker = new Task<bool>(() =>
				{
					var locker = new BlockLocker();
					return locker.Check(null);
				});
				unlocker.ContinueWith(tr =>
				{
					if (tr.Result)
					{
						OnApplicationUnlock();
						MessageBox.Show("Quaneno Engineering Unlocked.", "ZENNONIX",
							MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
					else
					{
						// A failed check hands the key to the base handler only after the task
						// ends.
						base.OnKeyDown(e);
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
				unlocker.Start();
				return;
			}
			base.OnKeyDown(e);
		}

		private void Image_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (!Keyboard.IsKeyDown(Key.LeftCtrl) || e.LeftButton != MouseButtonState.Pressed) return;
			var position = e.GetPosition((Image)sender);
			// Only clicks with X at most 100 and Y at least 100 count.
			if (position.X > 100 || position.Y < 100) return;

			// Clicks less than 500 ms apart extend the run, and a slower click restarts it at one.
			if ((new TimeSpan(DateTime.Now.Ticks - lastClickImage)).TotalMilliseconds < 500)
			{
				clickImageCount++;
			}
			else
			{
				clickImageCount = 1;
			}

			lastClickImage = DateTime.Now.Ticks;
			if (clickImageCount == 5)
			{
				var unlocker = new UnlockWindow { Owner = this };
				unlocker.ShowDialog();
			}
		}
	}
}
