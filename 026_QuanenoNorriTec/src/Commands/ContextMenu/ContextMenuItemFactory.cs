/*
 * Builds the item arrays for two context menus, each holding MenuCommand entries that carry the
 * caller and a MenuCommandType, plus separators. The action-edit menu holds zoom, clipboard,
 * transform, level, ramp, Q-Color and simulation commands, and the section menu holds add, mute,
 * remove and properties commands. Icons are decoded from embedded resources, and some items get
 * none. ContextMenuFactory passes the returned array straight to a new strip's Items.AddRange, so
 * array order is on-screen order. A ContextMenuTypes value without a case gives null.
 */
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Commands.Menu;

namespace Quaneno.NorriTec.Commands.ContextMenu
{
    /// <summary>
    /// Holds no state, and every call allocates new items and bitmaps. This matters because a
    /// ToolStripItem can belong to only one ToolStrip at a time, and adding it to a second strip
    /// takes it out of the first.
    /// </summary>
    public class ContextMenuItemFactory
    {
        /// <summary>
        /// The same caller object goes into every MenuCommand of the returned array, so all items
        /// of one menu share it.
        /// </summary>
        public static ToolStripItem[] Create(object caller, ContextMenuTypes type)
        {
            switch (type)
            {
                case ContextMenuTypes.ActionEditContextMenu:
                    // Each name must match an embedded file in the assembly of the type used on
                    // that line exactly, spaces and case included. For a name with no match,
                    // GetManifestResourceStream returns null and the Bitmap constructor throws, so
                    // the whole menu fails to build rather than losing one icon.
                    Image imageZoomIn = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ZoomIn.png"));
                    Image imageZoomOut = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ZoomOut.png"));
                    Image imageCopy = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Copy.png"));
                    Image imagePaste = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Paste.png"));
                    Image imageCut = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Cut.png"));
                    // Names with spaces, such as "level high.bmp", are looked up with the spaces
                    // kept, since the manifest name keeps the file name as it is.
                    Image imageLevelHigh = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level high.bmp"));
                    Image imageLevelLow = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level low.bmp"));
                    Image imageLevelControl = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level Control.bmp"));
                    Image imageAscend = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ramp up.bmp"));
                    Image imageDescend = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ramp down.bmp"));
                    Image imageFlashing = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.flashing.bmp"));
                    Image imageOffset = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Offset.png"));
                    Image imageShift = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Shift.png"));
                    Image imageInvert = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Invert.png"));
                    Image imageReverse = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Reverse.png"));
                    Image imageQcolor = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.QColor.png"));
                    Image imageSimulation = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Simulation.png"));
                    Image imageLoopSimulation = new Bitmap(typeof(MenuSubItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.LoopSimulation.png"));


                    // MenuCommand is assigned to ToolStripMenuItem here, so these items are menu
                    // items. ShortcutKeyDisplayString only sets the key text drawn at the item's
                    // right edge and binds no key, so pressing H does nothing unless some other
                    // code handles it. The & in "Level &High" makes H the mnemonic used while the
                    // menu is open.
                    ToolStripMenuItem actionEditContextMenuIconHigh = new MenuCommand(caller, MenuCommandType.LevelHigh, "Level &High", imageLevelHigh) { ShortcutKeyDisplayString = "H" };
                    ToolStripMenuItem actionEditContextMenuIconLow = new MenuCommand(caller, MenuCommandType.LevelLow, "Level &Low", imageLevelLow) { ShortcutKeyDisplayString = "L" };
                    ToolStripMenuItem actionEditContextMenuIconControl = new MenuCommand(caller, MenuCommandType.LevelControl, "Level &Control...", imageLevelControl) { ShortcutKeyDisplayString = "C" };
                    ToolStripMenuItem ActionEditContextMenuIconAscend = new MenuCommand(caller, MenuCommandType.Ascend, "&Ascend...", imageAscend) { ShortcutKeyDisplayString = "A" };
                    ToolStripMenuItem ActionEditContextMenuIconDescend = new MenuCommand(caller, MenuCommandType.Descend, "&Descend...", imageDescend) { ShortcutKeyDisplayString = "D" };
                    ToolStripMenuItem actionEditContextMenuIconFlashing = new MenuCommand(caller, MenuCommandType.Flashing, "&Flashing...", imageFlashing) { ShortcutKeyDisplayString = "F" };
                    ToolStripMenuItem actionEditContextMenuIconOffset = new MenuCommand(caller, MenuCommandType.Offset, "&Offset...", imageOffset) { ShortcutKeyDisplayString = "O" };
                    ToolStripMenuItem actionEditContextMenuIconShift = new MenuCommand(caller, MenuCommandType.Shift, "&Shift...", imageShift) { ShortcutKeyDisplayString = "S" };
                    ToolStripMenuItem actionEditContextMenuIconInvert = new MenuCommand(caller, MenuCommandType.Invert, "&Invert", imageInvert) { ShortcutKeyDisplayString = "I" };
                    ToolStripMenuItem actionEditContextMenuIconReverse = new MenuCommand(caller, MenuCommandType.Reverse, "&Reverse", imageReverse) { ShortcutKeyDisplayString = "R" };
                    // "Q-Color" has no & and so no mnemonic, although Q is shown as its key text.
                    ToolStripMenuItem actionEditContextMenuIconQcolor = new MenuCommand(caller, MenuCommandType.QColor, "Q-Color", imageQcolor) { ShortcutKeyDisplayString = "Q" };
                    // The two simulation items set no key text, so nothing is drawn at their right
                    // edge.
                    ToolStripMenuItem actionEditContextMenuIconSimulation = new MenuCommand(caller, MenuCommandType.Simulation, "Simulation", imageSimulation);
                    ToolStripMenuItem actionEditContextMenuIconLoopSimulation = new MenuCommand(caller, MenuCommandType.LoopSimulation, "Loop Simulation", imageLoopSimulation);
                    

                    // Separators split the array into five groups: zoom, clipboard,
                    // Invert/Reverse/Offset/Shift, the level and ramp commands, and then Q-Color
                    // and simulation. The three zoom items pass null for the image, so no icon is
                    // supplied for them.
                    return new ToolStripItem[]{ 
                        new MenuCommand(caller, MenuCommandType.ZoomToSelection, "Zoom To Selection", null),
                        new MenuCommand(caller, MenuCommandType.ZoomInFull, "Zoom In Full", null),
                        new MenuCommand(caller, MenuCommandType.ZoomOutFull, "Zoom Out Full", null),
                        new ToolStripSeparator(),
                        new MenuCommand(caller, MenuCommandType.Cut, "&Cut", imageCut),
                        new MenuCommand(caller, MenuCommandType.Copy, "&Copy", imageCopy),
                        new MenuCommand(caller, MenuCommandType.Paste, "&Paste", imagePaste),
                        new ToolStripSeparator(),
                        actionEditContextMenuIconInvert,
                        actionEditContextMenuIconReverse,
                        actionEditContextMenuIconOffset,
                        actionEditContextMenuIconShift,
                        new ToolStripSeparator(),
                        actionEditContextMenuIconHigh, 
                        actionEditContextMenuIconLow,
                        actionEditContextMenuIconControl,
                        ActionEditContextMenuIconAscend,
                        ActionEditContextMenuIconDescend,
                        actionEditContextMenuIconFlashing,
                        new ToolStripSeparator(),
                        actionEditContextMenuIconQcolor,
                        new ToolStripSeparator(),
                        actionEditContextMenuIconSimulation,
                        actionEditContextMenuIconLoopSimulation
                    };
                // These SectionManager resources are the same ones ToolBarItemFactory loads for
                // its AddSection, AddMuteSection and RemoveSection buttons, so the section menu
                // and the toolbar show matching pictures.
                case ContextMenuTypes.SectionContextMenu:
                    Image imageAddChannel = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.AddChannel.png"));
                    Image imageRemoveChannel = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.DeleteChannel.gif"));
                    Image imageMute = new Bitmap(typeof(ToolBarItemFactory).Assembly.GetManifestResourceStream("Quaneno.NorriTec.Resources.SectionManager.AddMute.gif"));

                    // The three section commands take their text from MenuCommandTypeWords, so
                    // they read like the toolbar's words. AddSection gets "..." appended, so a
                    // word W reads "W...". Section Properties uses a literal text and no icon.
                    return new ToolStripItem[] {
                        new MenuCommand(caller, MenuCommandType.AddSection,MenuCommandTypeWords.GetString(MenuCommandType.AddSection) + "...", imageAddChannel),
                        new MenuCommand(caller, MenuCommandType.AddMuteSection,MenuCommandTypeWords.GetString(MenuCommandType.AddMuteSection), imageMute),
                        new MenuCommand(caller, MenuCommandType.RemoveSection,MenuCommandTypeWords.GetString(MenuCommandType.RemoveSection), imageRemoveChannel),
                        new ToolStripSeparator(),
                        new MenuCommand(caller, MenuCommandType.SectionProperties, "Section Properties", null)
                    };
                default:
                    return null;
            }
        }
    }
}
