/*
 * Menu action that removes the selected custom color from an owning QColorDialog. With any other
 * owner Run does nothing, and enablement keeps the inherited default of true.
 */
#region Using directives

using System;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using QColorWheelControl = Quaneno.Action.Gui.QColor.QColorWheelControl;

#endregion

namespace Quaneno.Action.Commands.Menu
{
	public class ClearCommand : AbstractMenuCommand
	{
		#region ICommand Members

		public override void Run()
		{
			if (Owner is Gui.ActionComponent.Dialog.QColorDialog)
			{
				Gui.ActionComponent.Dialog.QColorDialog dialog = (Gui.ActionComponent.Dialog.QColorDialog)Owner;
				dialog.ClearSelectedCustomColor();
			}
		}


		#endregion
	}
}
