/*
 * Builds a toolbar item for a MenuCommandType. Most types become a ToolBarButtonCommand with an
 * icon loaded from an embedded PNG and labelled with the type's display word. RGBSwitch becomes a
 * ToolBarComboBoxCommand listing the PreviewRGB names, and every other type yields null. Each call
 * creates a new item and a new Bitmap.
 */
using System;
using System.Drawing;
using System.Reflection;
using Quaneno.Action.Commands.Menu;
using Quaneno.Action.Gui.QColor;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ToolBar
{
	public class ToolBarItemFactory
	{
		/// <summary>
		/// Callers must handle null, which is returned for any type not listed in the switch.
		/// </summary>
		public static ToolStripItem Create(object caller, MenuCommandType type)
		{
			// Resource names are this library's root namespace plus the folder path, so moving an
			// image breaks the lookup.
			string AssemblyName = "Quaneno.Action";
			Image image;
			switch (type)
			{
				// Each button case follows the same pattern: load the named icon, then wrap it
				// together with the caller and the type.
				case MenuCommandType.ColorWheelMode:
					// GetManifestResourceStream returns null when the name matches no embedded
					// resource, and the Bitmap constructor then throws. A mistyped or missing
					// image therefore fails here, when the item is created.
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.ColorWheelMode.png"));
					// The caller becomes the command's owner, and the type's display word serves
					// as the button text.
					return new ToolBarButtonCommand(caller, type,MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.EqualInterval:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.EqualInterval.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.Export:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.Export.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.Import:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.Import.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.Loop:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.Loop.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.MarkView:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.MarkView.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.Redo:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.Redo.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				// Reset is the one case whose image name differs from its type name; it loads
				// Restore.png.
				case MenuCommandType.Reset:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.Restore.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.Reverse:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.Reverse.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.RGBSwitch:
					// The combo box lists the PreviewRGB enum names in value order and uses a
					// fixed caption instead of the type's display word.
					return new ToolBarComboBoxCommand(caller, type, Enum.GetNames(typeof(Quaneno.Action.Gui.QColor.PreviewRGB)), "Preview RGB");
				case MenuCommandType.Undo:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.Undo.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.ZoomIn:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.ZoomIn.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				case MenuCommandType.ZoomOut:
					image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream(AssemblyName + ".Resources.ToolBar.ZoomOut.png"));
					return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
				// Types without a toolbar form fall through to the null return below.
				default:
					break;
			}
			return null;
		}
	}
}
