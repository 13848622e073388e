/*
 * Help-menu command bound to F1 that shows the About dialog for the executing assembly. It is
 * enabled once the main form exists, whether or not a file is open.
 */
using Quaneno.Gui.Forms;
using System.Reflection;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
	class MenuCommandAbout : MenuCommand
	{
		public override string Text
		{
			get
			{
                return "&About Q-Sound...";
			}
		}

		public override bool Enable
		{
			get
			{
				return FormSingleton.MainForm != null;
			}
		}
		public override Keys ShortKeys
		{
			get
			{
				return Keys.F1;
			}
		}

		public override void Run()
		{
			AboutDialog dialog = new AboutDialog();
			dialog.ExecutingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			dialog.ShowDialog();
		}
	}
}
