/*
 * Menu action that asks an owning QColorDialog to add a custom color. With any other owner, or no
 * owner, Run does nothing.
 */
#region Using directives

using System;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using QColorWheelControl = Quaneno.Action.Gui.QColor.QColorWheelControl;

#endregion

namespace Quaneno.Action.Commands.Menu
{
	public class AddCustomColorCommand : AbstractMenuCommand
	{
		#region ICommand Members

		public override void Run()
		{

			if (Owner is Gui.ActionComponent.Dialog.QColorDialog)
			{
				Gui.ActionComponent.Dialog.QColorDialog dialog = (Gui.ActionComponent.Dialog.QColorDialog)Owner;
				dialog.AddCustomColor();
			}

		}


		#endregion
	}
}
