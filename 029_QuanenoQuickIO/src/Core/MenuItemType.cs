/*
 * Gives each main-window command a member of one enum, with its fallback English title attached
 * through the System.ComponentModel Description attribute. The attribute is metadata, so code
 * reads the title back by reflection on the member. Members carry no explicit values, so they are
 * numbered from 0 in declaration order: New is 0, Exit is 13, Animator is 69 and KeyShiftRight is
 * 107. Any table or saved setting that keeps these as numbers depends on that order. Inserting a
 * member in the middle shifts the number of every member after it.
 */
using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// The menu, tool bar and key entries of the main window; each gets its command, icon and
    /// shortcut from MenuItemWords. The description is the English title, used when the language
    /// text has none ({0} is the product name).
    /// </summary>
    public enum MenuItemType
    {
        [Description("New")]
        New,
        /// <summary>
        /// Titles that end in an ellipsis keep the three dots as part of the text; nothing in the
        /// enum holds them separately.
        /// </summary>
        [Description("Open...")]
        Open,
        [Description("Reopen")]
        Reopen,
        [Description("Close")]
        Close,
        [Description("Save")]
        Save,
        [Description("Save As...")]
        SaveAs,
        [Description("Import Voice...")]
        ImportVoice,
        [Description("Import QIO...")]
        ImportQio,
        [Description("Import Vixen CSV...")]
        ImportVixenCsv,
        [Description("Import Logic Analyzer CSV...")]
        ImportLogicAnalyzerCsv,
        [Description("Export QIO...")]
        ExportQio,
        [Description("Export VIO...")]
        ExportVio,
        [Description("Batch Convert...")]
        BatchConvert,
        [Description("Exit")]
        Exit,
        [Description("Undo")]
        Undo,
        [Description("Redo")]
        Redo,
        [Description("Cut")]
        Cut,
        [Description("Copy")]
        Copy,
        /// <summary>
        /// The title "Copy To" can't be built from the member name Copyto by splitting words or
        /// changing case, so the attribute is the only source of this text.
        /// </summary>
        [Description("Copy To")]
        Copyto,
        [Description("Paste")]
        Paste,
        [Description("Repeatedly Paste...")]
        RepeatedlyPaste,
        [Description("Delete Selection")]
        DeleteSelection,
        [Description("Insert Silence...")]
        InsertSilence,
        [Description("Insert Mark")]
        InsertMark,
        [Description("Add Mark")]
        AddMark,
        [Description("Delete Mark")]
        DeleteMark,
        [Description("Delete All Marks")]
        DeleteAllMarks,
        [Description("Convert Cue to Mark")]
        ConvertCueToMark,
        [Description("Convert Cue to QIO...")]
        ConvertCueToQio,
        [Description("Select All")]
        SelectAll,
        [Description("QIO Select")]
        QIOSelect,
        [Description("Wave Start")]
        WaveStart,
        [Description("Wave End")]
        WaveEnd,
        [Description("Reorder QIO...")]
        ReorderQio,
        /// <summary>
        /// "Move Up" and "Move Down" drop the Reorder prefix of their member names, so these titles
        /// are read in the context of the Reorder QIO entry above them.
        /// </summary>
        [Description("Move Up")]
        ReorderQioMoveUp,
        [Description("Move Down")]
        ReorderQioMoveDown,
        [Description("View Property")]
        ViewProperty,
        [Description("Edit Property")]
        EditProperty,
        [Description("Zoom In")]
        ZoomIn,
        [Description("Zoom Out")]
        ZoomOut,
        [Description("Zoom to Selection Start")]
        ZoomToSelectionStart,
        [Description("Zoom to Selection")]
        ZoomToSelect,
        [Description("Zoom to Selection End")]
        ZoomToSelectionEnd,
        [Description("Zoom to Original")]
        ZoomToOriginal,
        [Description("Display Cue")]
        DisplayCue,
        [Description("Frequency Analysis")]
        FrequencyAnalysis,
        [Description("Level High")]
        LevelHigh,
        [Description("Level Low")]
        LevelLow,
        [Description("Level Control...")]
        LevelControl,
        [Description("Ascend...")]
        Ascend,
        [Description("Descend...")]
        Descend,
        [Description("Flashing...")]
        Flashing,
        [Description("Non-Linear...")]
        NonLinear,
        [Description("Invert")]
        Invert,
        [Description("Reverse")]
        Reverse,
        [Description("Offset...")]
        Offset,
        [Description("Shift...")]
        Shift,
        [Description("Resample...")]
        Resample,
        [Description("Q-Action")]
        QAction,
        [Description("Q-Action with Power...")]
        QActionPower,
        [Description("Q-Action with Level...")]
        QActionLevel,
        [Description("Q-Action with Envelope")]
        QActionEnvelope,
        [Description("Q-Action with Beat Detection...")]
        QActionBeatDetection,
        [Description("Q-Color")]
        QColor,
        [Description("Q-Color with Take Turn...")]
        QColorTakeTurn,
        [Description("Q-Color with On Route...")]
        QColorOnRoute,
        [Description("Q-Color with Power Gauge...")]
        QColorPowerGauge,
        /// <summary>
        /// AtRandom has no QColor prefix in its name, but its title groups it with the Q-Color
        /// entries. Look for it by member, not by name pattern.
        /// </summary>
        [Description("Q-Color at Random")]
        AtRandom,
        [Description("Power Meter...")]
        PowerMeter,
        [Description("Animator...")]
        Animator,
        [Description("Flashing Lights Analyzer...")]
        FlashingLightsAnalyzer,
        [Description("QIO Simulation")]
        QIOSimulation,
        [Description("QIO Loop Simulation")]
        QIOLoopSimulation,
        [Description("Settings...")]
        Settings,
        /// <summary>
        /// The three language entries keep English titles here too; any translated text for them
        /// comes from the language text, not from this enum.
        /// </summary>
        [Description("English")]
        English,
        [Description("Traditional Chinese")]
        TraditionalChinese,
        [Description("Simplified Chinese")]
        SimplifiedChinese,
        [Description("History")]
        History,
        [Description("Updates")]
        Updates,
        /// <summary>
        /// About is the only title with a format placeholder, so it needs one argument when
        /// formatted. The other titles contain no braces and pass through string formatting
        /// unchanged.
        /// </summary>
        [Description("About {0}")]
        About,
        [Description("Play")]
        Play,
        [Description("Play Selection")]
        ScopePlay,
        [Description("Pause")]
        Pause,
        [Description("Stop")]
        Stop,
        /// <summary>
        /// Closing sits between the playback entries and the Animator entries, so its number, 84,
        /// fixes the numbers of everything after it.
        /// </summary>
        [Description("Closing")]
        Closing,
        /// <summary>
        /// From here on, several titles repeat earlier ones: Copy, Cut, Paste and Reverse. The same
        /// English text therefore maps to two members, and a title alone doesn't tell which command
        /// is meant.
        /// </summary>
        [Description("Copy")]
        AnimatorCopy,
        [Description("Cut")]
        AnimatorCut,
        [Description("Paste")]
        AnimatorPaste,
        [Description("Reverse")]
        AnimatorReverse,
        [Description("Clear")]
        AnimatorClear,
        [Description("Full")]
        AnimatorFull,
        [Description("Anticlockwise Rotation")]
        AnimatorAnticlockwiseRotation,
        [Description("Clockwise Rotation")]
        AnimatorClockwiseRotation,
        [Description("Left-Right Reversed")]
        AnimatorLeftRightReversed,
        [Description("Upside Down")]
        AnimatorUpsideDown,
        [Description("Auto Up")]
        AnimatorAutoUp,
        [Description("Auto Left")]
        AnimatorAutoLeft,
        [Description("Auto Right")]
        AnimatorAutoRight,
        [Description("Auto Down")]
        AnimatorAutoDown,
        [Description("Shift Left")]
        AnimatorShiftLeft,
        [Description("Shift Right")]
        AnimatorShiftRight,
        [Description("Shift Up")]
        AnimatorShiftUp,
        [Description("Shift Down")]
        AnimatorShiftDown,
        [Description("Equally Distributed")]
        AnimatorEquallyDistributed,
        /// <summary>
        /// The Key entries come last, with numbers 104 to 107, so members added at the end of the
        /// enum keep all earlier numbers intact.
        /// </summary>
        [Description("Left")]
        KeyLeft,
        [Description("Right")]
        KeyRight,
        /// <summary>
        /// KeyShiftLeft and KeyShiftRight share their titles with AnimatorShiftLeft and
        /// AnimatorShiftRight. Only the member tells them apart.
        /// </summary>
        [Description("Shift Left")]
        KeyShiftLeft,
        [Description("Shift Right")]
        KeyShiftRight
    }
}
