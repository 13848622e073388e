using System;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
	/// <summary>
	/// Option Rules Enabled Event Args.
	/// </summary>
	public class OptionEnabledEventArgs : EventArgs
	{
		/// <summary>
		/// Carries whether an option rule turns controls on or off.
		/// </summary>
		public bool Enabled {get; set;}

		public OptionEnabledEventArgs(bool enabled)
		{
			Enabled = enabled;
		}
	}
}
