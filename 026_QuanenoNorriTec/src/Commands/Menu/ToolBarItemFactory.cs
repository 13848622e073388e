/*
 * Maps one MenuCommandType to a single new toolbar item. Most types get a ToolBarButtonCommand
 * with an icon decoded from an embedded resource and text from MenuCommandTypeWords. Time and
 * length types get a label or a text box, IcBody gets a combo box of IcSeries names, and
 * RecentFiles gets ToolBarToolStripDropDownButtonCommand. Every call builds a fresh item and a
 * fresh Bitmap, so nothing is shared between toolbars. The caller object goes unchanged into each
 * item's constructor, and a type with no case gives null, which the caller must check before
 * adding it to a ToolStrip.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace Quaneno.NorriTec.Commands.Menu
{
    /// <summary>
    /// Holds no state, so the same type yields the same kind of item, text and icon on every call.
    /// </summary>
    public class ToolBarItemFactory
    {
        /// <summary>
        /// Returning ToolStripItem lets button, label, text box, combo box and drop-down commands
        /// all go into the same ToolStrip.Items collection.
        /// </summary>
        public static ToolStripItem Create(Object caller, MenuCommandType type)
        {
            // Declared once for all cases: each case with an icon assigns it just before building
            // its item, while the label, text box, combo box, drop-down and SectionProperties
            // cases never use it.
            System.Drawing.Image image = null;
            switch (type)
            {
                // Resource names are the assembly's default namespace plus folder path joined by
                // dots, and the lookup is case-sensitive. For a name with no embedded match,
                // GetManifestResourceStream returns null and the Bitmap constructor throws,
                // instead of producing a button without an icon.
                case MenuCommandType.AddMuteSection:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.AddMute.gif"));
                    // Button text comes from MenuCommandTypeWords.GetString, so the toolbar and
                    // the section context menu show the same word for a type.
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.AddSection:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.AddChannel.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Ascend:
                    // Spaces in "ramp up.bmp" are part of the resource name and must match the
                    // embedded file exactly.
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ramp up.bmp"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Build:
                    // The .ico resources are decoded through Bitmap like the PNG and BMP ones, so
                    // the button receives a Bitmap rather than an Icon object.
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Build.ico"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Copy:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Copy.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.CubicSpline:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.CubicSpline.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Cut:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Cut.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Descend:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ramp down.bmp"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.EditMode:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Edit Signal.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.EndMsTime:
                    // The text box starts with the text "0", and the type's word goes in as the
                    // last constructor argument.
                    return new ToolBarTextBoxCommand(caller, type, "0", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.EndTime:
                    // The label text is the word plus " (ms):", so a word W reads "W (ms):". The
                    // plain word is passed again as a separate argument.
                    return new ToolBarLabelCommand(caller, type, MenuCommandTypeWords.GetString(type) + " (ms):", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.Engineer:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.AdvanceSettings.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Exit:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Exit.ico"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Flashing:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.flashing.bmp"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.GammaAdjust:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.GammaAdjust.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.GammaAdjustSettings:
                    // GammaAdjustSettings loads the same GammaAdjust.png as GammaAdjust, so the
                    // two buttons look alike and differ only in type and word.
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.GammaAdjust.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.GoToEnd:
                    // The upper-case ".PNG" extension has to match the embedded name, because the
                    // lookup is case-sensitive; lowering it here alone would make the load fail.
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.GoToEnd.PNG"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.GoToStart:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.GoToStart.PNG"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.IcBody:
                    // Enum.GetNames returns the IcSeries member names ordered by underlying value.
                    // The combo box gets only the first eleven, so IcSeries needs at least eleven
                    // members or the indexing throws IndexOutOfRangeException, and any member past
                    // the eleventh is not offered.
                    String[] icBodies = Enum.GetNames(typeof(Core.IcSeries));
                    return new ToolBarComboBoxCommand(caller, type, new String[] { icBodies[0], icBodies[1], icBodies[2], icBodies[3], icBodies[4], icBodies[5], icBodies[6], icBodies[7] , icBodies[8], icBodies[9], icBodies[10] }, "IC Body");
                case MenuCommandType.IcBodyLabel:
                    // Unlike the other labels, this one takes the fixed text "IC Body: " and no
                    // word from MenuCommandTypeWords. It uses the three-argument constructor.
                    return new ToolBarLabelCommand(caller, MenuCommandType.IcBodyLabel, "IC Body: ");
                case MenuCommandType.InsertMode:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.NodeInsert.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Invert:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Invert.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.LengthMsTime:
                    // Same pattern as the other millisecond boxes: initial text "0", with the word
                    // as the last argument.
                    return new ToolBarTextBoxCommand(caller, type, "0", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.LengthTime:
                    // Gives the label "W (ms):" for a word W, in the same way as the end-time
                    // label.
                    return new ToolBarLabelCommand(caller, type, MenuCommandTypeWords.GetString(type) + " (ms):", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.LevelControl:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level Control.bmp"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.LevelHigh:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level high.bmp"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.LevelLow:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level low.bmp"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Line:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Line.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Loop:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Loop.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.LoopSimulation:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.LoopSimulation.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.NewProject:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.New.ico"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Offset:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Offset.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.OpenProject:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Open.ico"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Paste:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Paste.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Pause:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Pause.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Play:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Play.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.RecentFiles:
                    // The drop-down gets empty text, "Reopen" as its next argument and a null
                    // image, and it builds no Bitmap.
                    return new ToolBarToolStripDropDownButtonCommand(caller, type, string.Empty,"Reopen", null);
                case MenuCommandType.Redo:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Redo_1.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.RemoveSection:
                    // The DeleteChannel icon is the same resource the section context menu loads
                    // for its remove item.
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.DeleteChannel.gif"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.RomOptimize:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.RomOptimize.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.ReplaceMode:
                    // The icon name need not follow the type name: ReplaceMode loads Override.png.
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Override.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Reverse:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Reverse.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Save:
                    // The ".ICO" extension must keep its case here as well, for the same
                    // case-sensitive lookup.
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Save.ICO"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.SaveAs:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.SaveAs.ICO"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.SectionProperties:
                    // SectionProperties uses the ToolBarButtonCommand constructor without an image
                    // argument, so no icon is supplied.
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type));
                case MenuCommandType.SelectInformation:
                    // The label text is the word followed by two spaces, so a word W gives "W  ".
                    // The plain word is passed again as the last argument.
                    return new ToolBarLabelCommand(caller, type, MenuCommandTypeWords.GetString(type) + "  ", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.SelectMode:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.SelectMode.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Shift:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Shift.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.SignalLength:
                    // Signal length follows the same label-and-box pattern as the time fields:
                    // this label reads "W (ms):" for a word W.
                    return new ToolBarLabelCommand(caller, type, MenuCommandTypeWords.GetString(type) + " (ms):", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.SignalMsLength:
                    // This text box also starts at "0"; the label above and this box come from two
                    // separate types, so each must be requested on its own.
                    return new ToolBarTextBoxCommand(caller, type, "0", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.Simulation:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Simulation.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Sort:
                    // Sort takes its icon from the SectionManager folder, not ToolBar, so the
                    // folder part of the name must match where SortInc.png is embedded.
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.SortInc.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.StartMsTime:
                    // The start-time box starts at "0" like the others.
                    return new ToolBarTextBoxCommand(caller, type, "0", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.StartTime:
                    return new ToolBarLabelCommand(caller, type, MenuCommandTypeWords.GetString(type) + " (ms):", MenuCommandTypeWords.GetString(type));
                case MenuCommandType.Stop:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Stop.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.Undo:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Undo_1.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.ZoomIn:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ZoomIn.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                case MenuCommandType.ZoomOut:
                    image = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ZoomOut.png"));
                    return new ToolBarButtonCommand(caller, type, MenuCommandTypeWords.GetString(type), image);
                // Types without a case here, such as QColor, ZoomToSelection, ZoomInFull and
                // ZoomOutFull, get null. These are built as menu items in ContextMenuItemFactory
                // instead.
                default:
                    return null;
            }
        }
    }
}
