/*
 * Menu action that adds a color mark to its owner. A preview bar adds the mark itself, while a
 * color wheel gets a new point at the position carried in Tag.
 */
#region Using directives
#endregion

using System;
using System.Drawing;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;

namespace Quaneno.Action.Commands.Menu
{
	public class AddCommand : AbstractMenuCommand
	{
		#region ICommand Members

		public override void Run()
		{
			if (Owner is ColorPreviewControl)
			{
				var control = (ColorPreviewControl)Owner;
				control.AddMark();
			}
			else if (Owner is Gui.QColor.QColorWheelControl)
			{
				// Without a Point in Tag there is no position to convert, so nothing is added.
				if (Tag is Point)
				{
					Gui.QColor.QColorWheelControl Control = (Gui.QColor.QColorWheelControl)Owner;
					Point point = (Point)Tag;
					System.Drawing.Color color = Control.PointToColor(point);
					Gui.QColor.QColorWheelControlColorPoint mark =
					   new Gui.QColor.QColorWheelControlColorPoint(new Gui.QColor.QColorWheelControlColorPointColor(color));
					mark.Mode = Gui.QColor.ColorMode.GradualChange;

					int index = Control.ColorPoints.Count;

					Control.ColorPoints.Add(mark);
					// The new point is selected only when Add grew the collection by exactly one;
					// otherwise the current selection is left as it was.
					if (Control.ColorPoints.Count - index == 1)
					{
						foreach (Gui.QColor.QColorWheelControlColorPoint item in Control.SelectedColorPoints)
						{
							item.Selected = false;
						}
						mark.Selected = true;
						Control.CurrentColorPoint = mark;
					}
				}
			}
			else
			{

			}
		}


		#endregion

		#region IMenuCommand Members

		/// <summary>
		/// Enabled only for the two owner types that Run handles.
		/// </summary>
		public override bool IsEnabled => Owner is ColorPreviewControl ||
				 Owner is Gui.QColor.QColorWheelControl;

		public Object Tag { get; set; }
		#endregion
		public AddCommand() : base()
		{
		}
	}
}
