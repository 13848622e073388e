/*
 * Holds the element names the NY4 project readers search for, as compile-time constants so that
 * reader and writer spell each name the same way. Each value is identical to its identifier, and
 * XML names are case-sensitive. Changing a value would make readers stop finding elements in files
 * written under the old name.
 */
namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// Element names that the NY4 project readers look up; each is the name the NY4 writers give
    /// the element (see AbstractNY4XmlProjectWriter and NY4BBXmlProjectWriter).
    /// </summary>
    internal static class XmlElementNodeNameConstants
    {
        /// <summary>
        /// Names are kept in ordinal order, where capitals sort before lowercase. That is why EL
        /// comes before EdgeLoop and IO before InputType, and a new name goes in by the same rule.
        /// </summary>
        internal const string Debounce = "Debounce";
        internal const string EL = "EL";
        /// <summary>
        /// A name with the _2nd suffix names the second copy of the element it pairs with. EL,
        /// PowerOnLoop, PowerOnPlay, POPInterrupt, RI, Range and UH each have one.
        /// </summary>
        internal const string EL_2nd = "EL_2nd";
        internal const string EdgeLoop = "EdgeLoop";
        internal const string FlashDynamic = "FlashDynamic";
        internal const string IO = "IO";
        internal const string InputType = "InputType";
        internal const string LevelSequential = "LevelSequential";
        internal const string LoopEnd = "LoopEnd";
        internal const string LoopOnOff = "LoopOnOff";
        internal const string MatrixCombination = "MatrixCombination";
        internal const string MatrixGnd = "MatrixGnd";
        internal const string ModeSwitch = "ModeSwitch";
        /// <summary>
        /// The _Key names pair with ModeSwitch, Oky1Select, Oky2Select, PauseResume and TestMode,
        /// one each.
        /// </summary>
        internal const string ModeSwitch_Key = "ModeSwitch_Key";
        internal const string Oky1Select = "Oky1Select";
        internal const string Oky1Select_Key = "Oky1Select_Key";
        internal const string Oky2Select = "Oky2Select";
        internal const string Oky2Select_Key = "Oky2Select_Key";
        internal const string OkyResetOnOff = "OkyResetOnOff";
        internal const string Option = "Option";
        internal const string OutputType = "OutputType";
        internal const string POPInterrupt = "POPInterrupt";
        internal const string POPInterrupt_2nd = "POPInterrupt_2nd";
        internal const string PWM = "PWM";
        internal const string PackageTest = "PackageTest";
        internal const string PauseResume = "PauseResume";
        internal const string PauseResume_Key = "PauseResume_Key";
        internal const string Pin = "Pin";
        internal const string PowerOnLoop = "PowerOnLoop";
        internal const string PowerOnLoop_2nd = "PowerOnLoop_2nd";
        internal const string PowerOnPlay = "PowerOnPlay";
        internal const string PowerOnPlay_2nd = "PowerOnPlay_2nd";
        internal const string PullHighResistor = "PullHighResistor";
        internal const string RI = "RI";
        internal const string RI_2nd = "RI_2nd";
        internal const string Range = "Range";
        internal const string Range_2nd = "Range_2nd";
        internal const string Reset = "Reset";
        internal const string Setting = "Setting";
        internal const string TableRandom = "TableRandom";
        internal const string TestMode = "TestMode";
        internal const string TestMode_Key = "TestMode_Key";
        internal const string ToggleOnOff = "ToggleOnOff";
        internal const string TriggerFunction = "TriggerFunction";
        internal const string UH = "UH";
        internal const string UH_2nd = "UH_2nd";
        internal const string VDD = "VDD";
    }
}
