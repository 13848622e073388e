/*
 * Keeps the display word for each MenuCommandType in one array and converts both ways between
 * words and types. The position in the array is the enum's numeric value. GetString indexes the
 * array by that value. The static constructor fills a LookupTable from each word to its position,
 * and GetType casts that position back to MenuCommandType. If enum values are added or reordered,
 * wordList must change to match, or every later lookup is shifted.
 */
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Commands.Menu
{
    /// <summary>
    /// Static, so the reverse table is built once by the static constructor and shared by all
    /// callers.
    /// </summary>
    public static class MenuCommandTypeWords
    {
        /// <summary>
        /// Holds 88 entries, indices 0 to 87, and the comment on each line names the enum value
        /// expected at that index. Some words appear twice, for example "End" at 16 and 17 and
        /// "Start" at 77 and 78, where the Ms and non-Ms variants of a type share one display word.
        /// </summary>
        private static readonly string[] wordList =
            new[]
                 	{ 
                 		"About" // MenuCommandType.About = 0
                 		, "Add Section" // MenuCommandType.AddSection = 1
                 		, "Add Mute Section" // MenuCommandType.AddMuteSection = 2
                 		, "Ascend" // MenuCommandType.Ascend = 3
                 		, "Build" // MenuCommandType.Build = 4
                 		, "Check For Update," // MenuCommandType.CheckForUpdate = 5
                 		, "Close" // MenuCommandType.Close = 6
                 		, "Compile" // MenuCommandType.Compiler = 7
                 		, "Copy" // MenuCommandType.Copy = 8
                 		, "Cubic Spline" // MenuCommandType.CubicSpline = 9
                 		, "Cut" // MenuCommandType.Cut = 10
                 		, "Delete" // MenuCommandType.Delete = 11
                 		, "Descend" // MenuCommandType.Descend = 12
                 		, "Edit" // MenuCommandType.Edit = 13
                 		, "Pencil" // MenuCommandType.EditMode = 14
                 		, "Edit Section Mode" // MenuCommandType.EditSectionMode = 15
                 		, "End" // MenuCommandType.EndMsTime = 16
                 		, "End" // MenuCommandType.EndTime = 17
                 		, "Engineer Option" // MenuCommandType.EngineerOption = 18
                 		, "Exit" // MenuCommandType.Exit = 19
                 		, "Export" // MenuCommandType.Export = 20
                 		, "File" // MenuCommandType.File = 21
                 		, "Find" // MenuCommandType.Find = 22
                 		, "Flashing" // MenuCommandType.Flashing = 23
                 		, "Functions" // MenuCommandType.Functions = 24
                 		, "Gamma Adjust" // MenuCommandType.GammaAdjust = 25
                 		, "Gamma Adjust" // MenuCommandType.GammaAdjustSettings = 26
                 		, "Go To End" // MenuCommandType.GoToEnd = 27
                 		, "Go To Start" // MenuCommandType.GoToStart = 28
                 		, "Help" // MenuCommandType.Help = 29
                 		, "History" // MenuCommandType.History = 30
                 		, "Insert Mode" // MenuCommandType.InsertMode = 31
                 		, "Invert" // MenuCommandType.Invert = 32
                 		, "IC Body" // MenuCommandType.IcBody = 33
                 		, "IC Body" // MenuCommandType.IcBodyLabel = 34
                 		, "Length" // MenuCommandType.LengthMsTime = 35
                 		, "Length" // MenuCommandType.LengthTime = 36
                 		, "Level Control" // MenuCommandType.LevelControl = 37
                 		, "Level High" // MenuCommandType.LevelHigh = 38
                 		, "Level Low" // MenuCommandType.LevelLow = 39
                 		, "Line" // MenuCommandType.Line = 40
                 		, "Loop" // MenuCommandType.Loop = 41
                 		, "Loop Simulation" // MenuCommandType.LoopSimulation = 42
                 		, "New" // MenuCommandType.NewProject = 43
                 		, "Offset" // MenuCommandType.Offset = 44
                 		, "Open" // MenuCommandType.OpenProject = 45
                 		, "Options" // MenuCommandType.Options = 46
                 		, "Paste" // MenuCommandType.Paste = 47
                 		, "Pause" // MenuCommandType.Pause = 48
                 		, "Play" // MenuCommandType.Play = 49
                 		, "QColor" // MenuCommandType.QColor = 50
                 		, "QColorFunctions" // MenuCommandType.QColorFunctions = 51
                 		, "Q-Writer" // MenuCommandType.QWriter = 52
                 		, "Recent File" // MenuCommandType.RecentFile = 53
                 		, "Recent Files" // MenuCommandType.RecentFilesCommandGroup = 54
                 		, "Redo" // MenuCommandType.Redo = 55
                 		, "Remove Section" // MenuCommandType.RemoveSection = 56
                 		, "Replace" // MenuCommandType.Replace = 57
                 		, "Replace Mode" // MenuCommandType.ReplaceMode = 58
                 		, "Reverse" // MenuCommandType.Reverse = 59
                 		, "Rom Optimize" // MenuCommandType.RomOptimize = 60
                 		, "Save" // MenuCommandType.Save = 61
                 		, "Save As" // MenuCommandType.SaveAs = 62
                 		, "Section Crossing" // MenuCommandType.SectionCrossing = 63
                 		, "Section Crossing Items" // MenuCommandType.SectionCrossingItems = 64
                 		, "SectionProperties" // MenuCommandType.SectionProperties = 65
                 		, "Section Rename" // MenuCommandType.SectionRename = 66
                 		, "Select All" // MenuCommandType.SelectAll = 67
                 		, "Selection Information" // MenuCommandType.SelectInformation = 68
                 		, "Select" // MenuCommandType.SelectMode = 69
                 		, "Settings" // MenuCommandType.Settings = 70
                 		, "Shift" // MenuCommandType.Shift = 71
                 		, "Total Time" // MenuCommandType.SignalLength = 72
                 		, "Total Time" // MenuCommandType.SignalMsLength = 73
                 		, "Simulation" // MenuCommandType.Simulation = 74
                 		, "SimulationGroup" // MenuCommandType.SimulationGroup = 75
                 		, "Sort" // MenuCommandType.Sort = 76
                 		, "Start" // MenuCommandType.StartMsTime = 77
                 		, "Start" // MenuCommandType.StartTime = 78
                 		, "Stop" // MenuCommandType.Stop = 79
                 		, "Tools" // MenuCommandType.Tools = 80
                 		, "Undo" // MenuCommandType.Undo = 81
                 		, "View" // MenuCommandType.View = 82
                 		, "Zoom In" // MenuCommandType.ZoomIn = 83
                 		, "Zoom In Full" // MenuCommandType.ZoomInFull = 84
                 		, "Zoom Out" // MenuCommandType.ZoomOut = 85
                 		, "Zoom Out Full" // MenuCommandType.ZoomOutFull = 86
                 		, "Zoom to Selection" // MenuCommandType.ZoomToSelection = 87
                 	}
            ;

        /// <summary>
        /// Maps each word back to its index. Only the static constructor fills it, and only GetType
        /// reads it.
        /// </summary>
        private static readonly LookupTable words;

        /// <summary>
        /// Runs before the first use of the class and after wordList's initializer, so the array is
        /// already set when the loop reads it.
        /// </summary>
        static MenuCommandTypeWords()
        {
            words = new LookupTable(false);

            // Walks indices in ascending order. For a word present at two indices, such as "Gamma
            // Adjust" at 25 and 26, both assignments use the same key, and which index remains
            // depends on how LookupTable's indexer treats a repeated key.
            for (int i = 0; i < wordList.Length; i++)
            {
                words[wordList[i]] = i;
            }
        }

        /// <summary>
        /// Turns a display word into its type by looking up the word and casting the stored index.
        /// For "Zoom In" the table holds 83, which gives the enum value 83. A word shared by two
        /// types can give back only one of them.
        /// </summary>
        public static MenuCommandType GetType(string word)
        {
            return (MenuCommandType) words[word];
        }

        public static string GetString(MenuCommandType type)
        {
            // Indexes directly by the enum's numeric value, so any value outside 0 to 87 throws
            // IndexOutOfRangeException. For example, Play, listed as 49, returns "Play".
            return wordList[(int)type];
        }
    }
}
