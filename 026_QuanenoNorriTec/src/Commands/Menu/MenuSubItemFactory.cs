/*
 * Builds the child items of a menu or toolbar drop-down from a group command type. The one static
 * method switches on the group, loads each icon from an image embedded in the executing assembly,
 * wraps every action in a MenuCommand bound to the same caller, and returns the items in display
 * order with separators between clusters. Nothing is cached between calls: each call creates new
 * Bitmaps and new items, so a caller that rebuilds its list each time it opens, as
 * ToolBarToolStripDropDownButtonCommand does, gets fresh objects every time. A type with no case
 * here gets null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Commands.Menu
{
    /// <summary>
    /// Has no fields and keeps no state between calls; all work happens in the static Create.
    /// </summary>
    public class MenuSubItemFactory
    {
        /// <summary>
        /// The caller argument is passed unchanged into every MenuCommand built here. The result is
        /// a new array on each call. It is null when type has no case below, and it can be empty
        /// for RecentFiles. MenuCommand is usable wherever a ToolStripMenuItem is expected, as the
        /// list-based cases show, so each array mixes MenuCommands with plain ToolStripSeparators.
        /// </summary>
        public static ToolStripItem[] Create(object caller, MenuCommandType type)
        {
            // Only the group types handled below produce items. An action type such as Build or
            // Undo has no case, so it falls through to the null at the end.
            switch (type)
            {
                case MenuCommandType.Compiler:
                    {
                        // The manifest resource name must match the embedded file exactly,
                        // including case and spaces. If nothing matches, GetManifestResourceStream
                        // returns null and the Bitmap constructor throws, so the whole list fails
                        // to build. The stream is not disposed; a Bitmap built from a stream needs
                        // that stream to stay open for as long as the Bitmap is used.
                        System.Drawing.Image BuildImg = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Build.ico"));
                        // The Compiler group has a single entry. An '&' in a label marks the next
                        // letter as the Alt access key, so "&Build" underlines B.
                        return new ToolStripItem[] { new MenuCommand(caller, MenuCommandType.Build, "&Build", BuildImg) };
                    }
                // The Edit group returns 18 entries: 13 commands split into six clusters by 5
                // separators. Icons are read one resource at a time under the same naming and
                // failure rules as the Compiler case.
                case MenuCommandType.Edit:
                    {
                        Image EditSignalImg     = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Edit Signal.png"));
                        Image SelectModeImg     = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.SelectMode.png"));
                        Image UndoImg           = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Undo_1.png"));
                        Image RedoImg           = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Redo_1.png"));
                        Image CopyImg           = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Copy.png"));
                        Image PasteImg          = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Paste.png"));
                        Image CutImg            = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Cut.png"));
                        Image ShitImg           = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Shift.png"));
                        Image OffsetImg         = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Offset.png"));
                        Image invertImg         = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Invert.png"));
                        Image reverseImg        = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Reverse.png"));
                        Image lineImg           = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Line.png"));
                        Image cubicSplineImg    = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.CubicSpline.png"));
                        Image VoiceShapeImg     = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.NodeInsert.png"));
                        Image OverrideImg       = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Override.png"));
                        Image RomOptimize       = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.RomOptimize.png"));

                        // ShortcutKeyDisplayString only sets the text drawn at the right edge of
                        // the item. Unlike ShortcutKeys it registers no key, so this line binds
                        // nothing to Shift+Ctrl+Z.
                        MenuCommand redo        = new MenuCommand(caller, MenuCommandType.Redo,             "&Redo",            RedoImg);           redo.ShortcutKeyDisplayString               = "Shift+Ctrl+Z";
                        // CheckOnClick makes each click flip Checked. The five checkable items
                        // here are Pencil, Select, Line, Cubic Spline and Rom Optimize. They
                        // toggle independently, and nothing in this method unchecks one when
                        // another is checked.
                        MenuCommand editMode    = new MenuCommand(caller, MenuCommandType.EditMode,         "Pencil",           EditSignalImg);     editMode.CheckOnClick = true;
                        MenuCommand selectMode  = new MenuCommand(caller, MenuCommandType.SelectMode,       "Select",           SelectModeImg);     selectMode.CheckOnClick = true;
                        MenuCommand line        = new MenuCommand(caller, MenuCommandType.Line,             "Line",             lineImg);           line.CheckOnClick = true;
                        MenuCommand spline      = new MenuCommand(caller, MenuCommandType.CubicSpline,      "Cubic Spline",     cubicSplineImg);    spline.CheckOnClick = true;
                        // Insert Mode and Replace Mode are not checkable; F5 and F6 appear only as
                        // display text.
                        MenuCommand insert      = new MenuCommand(caller, MenuCommandType.InsertMode,       "Insert Mode",      VoiceShapeImg);     insert.ShortcutKeyDisplayString = "F5";
                        MenuCommand replace     = new MenuCommand(caller, MenuCommandType.ReplaceMode,      "Replace Mode",     OverrideImg);       replace.ShortcutKeyDisplayString = "F6";
                        MenuCommand romOpt      = new MenuCommand(caller, MenuCommandType.RomOptimize,      "Rom Optimize",     RomOptimize);       romOpt.CheckOnClick = true;

                        // The array order is the on-screen order and is independent of the order
                        // of the declarations above. Undo and Redo come first, then clipboard
                        // commands, then the Select/Pencil/Rom Optimize modes, then
                        // Insert/Replace, then Line/Cubic Spline, and finally Section Crossing
                        // without an icon.
                        return new ToolStripItem[] {   
                                    new MenuCommand(caller, MenuCommandType.Undo,           "&Undo",            UndoImg),
                                    redo,
                                    new ToolStripSeparator(),
                                    new MenuCommand(caller, MenuCommandType.Cut,            "&Cut",             CutImg),
                                    new MenuCommand(caller, MenuCommandType.Copy,           "&Copy",            CopyImg),
                                    new MenuCommand(caller, MenuCommandType.Paste,          "&Paste",           PasteImg),
                                    new ToolStripSeparator(),
                                    selectMode,
                                    editMode,
                                    romOpt,
                                    new ToolStripSeparator(),
                                    insert,
                                    replace,
                                    new ToolStripSeparator(),
                                    line ,
                                    spline,
                                    new ToolStripSeparator(),
                                    new MenuCommand(caller, MenuCommandType.SectionCrossing,    "Section Crossing")
                        };
                    }
                // The File group returns 7 commands in four clusters. Close receives an explicit
                // null image, so it shows text only.
                case MenuCommandType.File:
                    {
                        Image NewImg            = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.New.ico"));
                        Image OpenImg           = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Open.ico"));
                        Image RecentImg         = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Reopen.ico"));
                        Image ProjectCloseImg   = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.CloseProject.png"));
                        // These two resource names end in upper-case ".ICO". The lookup compares
                        // case exactly, so the casing must match the embedded file names.
                        Image SaveImg           = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Save.ICO"));
                        Image SaveAsImg         = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.SaveAs.ICO"));
                        Image ExImg             = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Exit.ico"));

                        return new ToolStripItem[] { 
                                    new MenuCommand(caller,     MenuCommandType.NewProject,    "&New...",      NewImg),
                                    new MenuCommand(caller,     MenuCommandType.OpenProject,   "&Open",        OpenImg),
                                    new MenuCommand(caller,     MenuCommandType.RecentFiles,   "&Reopen",      RecentImg),
                                    new ToolStripSeparator(),
                                    new MenuCommand(caller,     MenuCommandType.Close,         "&Close",       null),
                                    new ToolStripSeparator(),
                                    new MenuCommand(caller,     MenuCommandType.Save,          "&Save",            SaveImg),
                                    new MenuCommand(caller,     MenuCommandType.SaveAs,        "Save &As...",      SaveAsImg),
                                    new ToolStripSeparator(),
                                    new MenuCommand(caller,     MenuCommandType.Exit,          "E&xit",            ExImg)
                        };
                    }
                // The Functions group returns 11 commands, each labelled with a single-letter
                // shortcut display, in four clusters separated by 3 separators.
                case MenuCommandType.Functions:
                    {
                        Image HighImg           = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level high.bmp"));
                        Image LowImg            = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level low.bmp"));
                        Image ControlsImg       = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.level Control.bmp"));
                        Image AscendImg         = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ramp up.bmp"));
                        Image DescendImg        = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ramp down.bmp"));
                        Image FlashingImg       = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.flashing.bmp"));
                        Image QColorImg         = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.QColor.png"));
                        Image InvertImg         = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Invert.png"));
                        Image ReverseImg        = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Reverse.png"));
                        Image OffsetImg         = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Offset.png"));
                        Image ShiftImg          = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Shift.png"));

                        // In each label the '&' access letter matches the displayed shortcut
                        // letter: for example, "Level &High" underlines H and shows "H", and
                        // "&Offset..." underlines O and shows "O". Q-Color is the only one without
                        // an '&', so its "Q" is display text alone. Labels ending in "..." are the
                        // ones that are named to open a further step.
                        MenuCommand qcolor      = new MenuCommand(caller, MenuCommandType.QColor,           "Q-Color",              QColorImg);         qcolor.ShortcutKeyDisplayString             = "Q";
                        MenuCommand levelHigh   = new MenuCommand(caller, MenuCommandType.LevelHigh,        "Level &High",          HighImg);           levelHigh.ShortcutKeyDisplayString          = "H";
                        MenuCommand levelLow    = new MenuCommand(caller, MenuCommandType.LevelLow,         "Level &Low",           LowImg);            levelLow.ShortcutKeyDisplayString           = "L";
                        MenuCommand levelControl= new MenuCommand(caller, MenuCommandType.LevelControl,     "Level &Control...",    ControlsImg);       levelControl.ShortcutKeyDisplayString       = "C";
                        MenuCommand ascend      = new MenuCommand(caller, MenuCommandType.Ascend,           "&Ascend...",           AscendImg);         ascend.ShortcutKeyDisplayString             = "A";
                        MenuCommand descend     = new MenuCommand(caller, MenuCommandType.Descend,          "&Descend...",          DescendImg);        descend.ShortcutKeyDisplayString            = "D";
                        MenuCommand flashing    = new MenuCommand(caller, MenuCommandType.Flashing,         "&Flashing...",         FlashingImg);       flashing.ShortcutKeyDisplayString           = "F";
                        MenuCommand shift       = new MenuCommand(caller, MenuCommandType.Shift,            "&Shift...",            ShiftImg);          shift.ShortcutKeyDisplayString              = "S";
                        MenuCommand offset      = new MenuCommand(caller, MenuCommandType.Offset,           "&Offset...",           OffsetImg);         offset.ShortcutKeyDisplayString             = "O";
                        MenuCommand invert      = new MenuCommand(caller, MenuCommandType.Invert,           "&Invert",              InvertImg);         invert.ShortcutKeyDisplayString             = "I";
                        MenuCommand reverse     = new MenuCommand(caller, MenuCommandType.Reverse,          "&Reverse",             ReverseImg);        reverse.ShortcutKeyDisplayString             = "R";
                        
                        // The display order differs from the declaration order: Invert, Reverse,
                        // Offset and Shift come first, then the three level commands, then Ascend,
                        // Descend and Flashing, with Q-Color alone at the end.
                        return new ToolStripItem[] { 
                            invert, reverse, offset, shift,
                            new ToolStripSeparator(),
                            levelHigh, levelLow, levelControl, 
                            new ToolStripSeparator(),
                            ascend, descend, flashing,
                            new ToolStripSeparator(),
                            qcolor
                        };
                    }
                // The Help items have no icons. The About label appends Application.ProductName,
                // which WinForms reads from the product attribute of the application's assembly.
                case MenuCommandType.Help:
                    {
                        return new ToolStripItem[] { 
                                    new MenuCommand(caller, MenuCommandType.History,             "&History"),
                                    new MenuCommand(caller, MenuCommandType.CheckForUpdate,      "Check for Update..."),
                                    new MenuCommand(caller, MenuCommandType.About,               "&About " + Application.ProductName)
                        };
                    }
                // The Options group has only the Settings entry.
                case MenuCommandType.Options:
                    {
                        Image SettingImg        = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.GammaAdjust.png"));
                        return new ToolStripItem[] {  new MenuCommand(caller, MenuCommandType.Settings,       "&Settings",           SettingImg) };
                    }
                // The RecentFiles group builds one item per string from
                // RecentFiles.GetRecentlyFiles, kept in the order that call returns. Every item
                // shares the RecentFile type and differs only by its text.
                case MenuCommandType.RecentFiles:
                    {
                        List<string> Temporary = RecentFiles.GetRecentlyFiles();
                        List<ToolStripMenuItem> Datas = new List<ToolStripMenuItem>();
                        // With no recent entries the loop never runs and an empty array is
                        // returned, not null.
                        for (int Counter = 0; Counter < Temporary.Count; Counter++)
                        {
                            // The string is used verbatim as the label, so an '&' inside it is
                            // read as an access-key marker rather than shown. For example, "R&D"
                            // displays as "RD" with D underlined.
                            MenuCommand Guihit = new MenuCommand(caller, MenuCommandType.RecentFile, Temporary[Counter]);
                            Datas.Add(Guihit);
                        }
                        // ToolArray of ToolStripMenuItem converts to ToolStripItem[] through array
                        // covariance; no copy of the items is made.
                        ToolStripItem[] Values = Datas.ToArray();
                        return Values;
                    }
                // The SectionCrossing group has six entries. All share the SectionCrossingItems
                // type and differ only in their text and shortcut display.
                case MenuCommandType.SectionCrossing:
                    {
                        // The position in this list chooses the shortcut text in the switch below.
                        // Reordering or inserting a label shifts which shortcut it shows.
                        List<String> its = new List<String>() { "Adjust Selection Inward", "Adjust Selection Outward", "Left Side To Left", "Left Side To Right", "Right Side To Left", "Right Side To Right" };
                        List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();
                        for (int i = 0; i < its.Count; i++)
                        {
                            ToolStripMenuItem command = new MenuCommand(caller, MenuCommandType.SectionCrossingItems, its[i]);

                            // The index maps to a display string. For example, i = 2 is "Left Side
                            // To Left" and gets "Shift+H", and i = 5 is "Right Side To Right" and
                            // gets "Shift+L". An index above 5 would keep no shortcut text.
                            switch (i)
                            {
                                case 0:
                                    command.ShortcutKeyDisplayString = "Shift+I";
                                    break;
                                case 1:
                                    command.ShortcutKeyDisplayString = "Shift+O";
                                    break;
                                case 2:
                                    command.ShortcutKeyDisplayString = "Shift+H";
                                    break;
                                case 3:
                                    command.ShortcutKeyDisplayString = "Shift+J";
                                    break;
                                case 4:
                                    command.ShortcutKeyDisplayString = "Shift+K";
                                    break;
                                case 5:
                                    command.ShortcutKeyDisplayString = "Shift+L";
                                    break;
                            }
                            items.Add(command);
                        }

                        ToolStripItem[] values = items.ToArray();
                        return values;
                    }
                // The Simulation group has two icon items and no separator between them.
                case MenuCommandType.SimulationGroup:
                    {
                        Image SimulationImg     = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Simulation.png"));
                        Image LoopSimulationImg = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.Loop.png"));
                        ToolStripMenuItem simulation = new MenuCommand(caller, MenuCommandType.Simulation, "Simulation", SimulationImg);
                        ToolStripMenuItem loopSimulation = new MenuCommand(caller, MenuCommandType.LoopSimulation, "Loop Simulation", LoopSimulationImg);
                        return new ToolStripItem[] { simulation, loopSimulation };
                    }
                case MenuCommandType.Tools:
                    {
                        Image QWriterImg = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.QWriter.gif"));
                        // The label comes from a MenuCommandTypeWords lookup instead of a literal,
                        // unlike every other case here.
                        return new ToolStripItem[] { new MenuCommand(caller, MenuCommandType.QWriter, MenuCommandTypeWords.GetString(MenuCommandType.QWriter), QWriterImg) };  
                    }
                case MenuCommandType.View:
                    {
                        Image ZoomInImg = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ZoomIn.png"));
                        Image ZoomOutImg = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.ToolBar.ZoomOut.png"));
                        return new ToolStripItem[] { 
                                    new MenuCommand(caller, MenuCommandType.ZoomIn,     "Zoom &In",     ZoomInImg),
                                    new MenuCommand(caller, MenuCommandType.ZoomOut,    "Zoom &Out",    ZoomOutImg),
                                    new ToolStripSeparator(),
                                    new MenuCommand(caller, MenuCommandType.ZoomToSelection,    "Zoom To Selection"),
                                    new MenuCommand(caller, MenuCommandType.ZoomInFull,         "Zoom In Full"),
                                    new MenuCommand(caller, MenuCommandType.ZoomOutFull,        "Zoom Out Full")
                        };  
                    }
            }
            // This is reached for every type without a case above.
            // ToolBarToolStripDropDownButtonCommand treats null as a reason to leave its current
            // items alone.
            return null;
        }
    }
}
