using System.ComponentModel;
using System.Resources;
using System;

namespace Quaneno.QTone.Core.Collection
{
    /// <summary>
    /// Names look like hexadecimal codes (E010B sits between E0106 and E010C), but they are only
    /// identifiers. E0012 has the underlying value 8 because it is the ninth member. Inserting or
    /// reordering members shifts the value of every later one, so a stored or cast number would
    /// then name a different message.
    /// </summary>
    public enum ErrorCode
    { 
        [Description("\"{0}\" only support {1} series.")]
        E0000,
        [Description("\"{0}\" only support {1} channel.")]
        E0001,
        [Description("The \"{0}\" path error.")]
        E0002,
        [Description("\"{0}\" only support {1} on tone{2} patch setting.")]
        E0003,
        [Description("\"{0}\" is not a Q-Tone {1} project.")]
        E0004,
        [Description("Export project field.")]
        E0005,
        /// <summary>
        /// {0} appears twice, so one argument fills both places, and {1} follows its second use.
        /// </summary>
        [Description("You are using an old version of {0} which is no longer supported. Some features may not work correctly. Please upgrade to {0} {1} or newer versions.")]
        E0006,
        [Description("Optimize voice section failed.")]
        E0007,
        [Description("Q-Writer is not installed.")]
        E0012,
        [Description("Failed to launch Q-Writer.")]
        E0013,
        [Description("Quick-IO is not installed.")]
        E0014,
        [Description("Failed to launch Quick-IO.")]
        E0015,
        [Description("\"{0}\" is not a Q-Tone project file.")]
        E0016,
        [Description("Save project failed.")]
        E0017,
        [Description("Some sentences of the Sentence Table are unused.")]
        E0018,
        [Description("Duplicate file \"{0}\" with \"{1}\".")]
        E0020,
        [Description("ROM size exceeds {0}.")]
        E0021,
        [Description("\"{0}\" is over maximum size of a single voice.")]
        E0022,
        [Description("\"{0}\" is over maximum size of a single mute.")]
        E0023,
        /// <summary>
        /// {2} is placed straight after "Range" with no space, as {1} is after "Sentence" in E0033
        /// and {2} in E011B, so any spacing must come from the argument.
        /// </summary>
        [Description("{0} {1} Range{2} is not assigned.")]
        E0025,
        [Description("{0} Sentence{1} is not assigned.")]
        E0033,
        [Description("Out of maximum sentence {0}.")]
        E0052,
        [Description("Out of maximum step {0}.")]
        E0053,
        [Description("Out of maximum section {0}.")]
        E0054,
        [Description("Create to the path \"{0}\" is denied. Insufficient user permissions.")]
        E0057,
        [Description("\"{0}\" is over maximum size of a single midi.")]
        E0058,
        [Description("Invalid .env file: {0}.")]
        E0100,  
        [Description("Unknown \"{0}\" type!")]
        E0101,
        [Description("Error writing to file  \"{0}\": {1}.")]
        E0102,
        [Description("Error converting midi file: \"{0}\".")]
        E0103,
        [Description("Error opening midi file:  \"{0}\".")]
        E0106,
        /// <summary>
        /// \n is a C# escape, so the text holds a real line break before the inserted content.
        /// </summary>
        [Description("Import fail:\n{0}")]
        E010B,
        [Description("No Header field.")]
        E010C,
        [Description("No Step field.")]
        E010D,
        [Description("No Sentence field.")]
        E010E,
        [Description("No Order field.")]
        E010F,
        [Description("No Section field.")]
        E0110,
        [Description("No Play Speed field.")]
        E0111,
        [Description("No Tempo field.")]
        E0112,
        [Description("No Env. Length field.")]
        E0113,
        /// <summary>
        /// E0114 to E0119 each take one argument after "Line"; E011A adds a second for the name of
        /// the value.
        /// </summary>
        [Description("Line {0}: Step value error.")]
        E0114,
        [Description("Line {0}: Sentence value error.")]
        E0115,
        [Description("Line {0}: Order value error.")]
        E0116,
        [Description("Line {0}: Section value error.")]
        E0117,
        [Description("Line {0}: Envelope Length value error.")]
        E0118,
        [Description("Line {0}: Play Speed value error.")]
        E0119,
        [Description("Line {0}: {1} value can only be -, optioned or qled.")]
        E011A,
        [Description("Matrix Sentence {0}->{1}{2} is not assigned.")]
        E011B,
        [Description("[{0}]: \"{1}\" does not exist.")]
        E011C,
        [Description("Session cancelled!")]
        E011D,

//warning
[Description("Close project?")]
        W0001, 
        /// <summary>
        /// [{0}] followed by a quoted {1} is the layout shared by E011C, W0002, W0012 and W0101, so
        /// they all need the same two leading arguments.
        /// </summary>
        [Description("[{0}]: \"{1}\" is modified! Please re-assign the file.")]
        W0002,
        [Description("Section {0} is modified outside Q-Tone. Reload the file.")]
        W0003,
        [Description("\"{0}\" is modified. Save?")]
        W0004,
        [Description("Voice Section: \"{0}\" voice file is empty.")]
        W0005,
        [Description("No section assigned in {0}'s step: \"{1}\".")]
        W0006,
        [Description("Voice Section: \"{0}\" is unused.")]
        W0007,
        [Description("Mute Section: \"{0}\" mute is 0.")]
        W0008,
        [Description("No client name. Please input client name.")]
        W0009,
        [Description("Midi Section: \"{0}\" midi file is empty.")]
        W000A,
        [Description("Mute Section: \"{0}\" is unused.")]
        W0010,
        [Description("\"{0}\" is built by old Q-Melody, might be played incorrectly.\nPlease rebuild with new Q-MIDI.")]
        W0011,
        /// <summary>
        /// {2} sits mid-sentence and {1} comes after it, so arguments go by index, not by reading
        /// order. The text ends with a colon, leaving the list of notes to follow it.
        /// </summary>
        [Description("[{0}]: Notes too short will cause the \"LED: {2} Hz Flash\" abnormalities in \"{1}\". The abnormal notes are as follows:")]
        W0012,

        /// <summary>
        /// The names jump from W0012 to W0100, yet W0100 still takes the next sequential value.
        /// </summary>
        [Description("\"{0}\" may sound different:")]
        W0100,
        [Description("[{0}]: \"{1}\" encoding! Please wait.")]
        W0101,
        [Description("All sentences will be replaced! Continue to proceed?")]
        W0102,
        //Info
        [Description("Build BIN file OK.")]
        I0000,
        [Description("Save project successfully.")]
        I0001,
        [Description("Don't show this message again?")]
        I0002,
        [Description("Do you want to change the paths of voice files for all the next conflicts?")]
        I0003,
        [Description("Do you want to change the paths of midi files for all the next conflicts?")]
        I0004,
        [Description("Optimize voice section successfully.")]
        I0005,
        [Description("Export complete.")]
        I0010,
        [Description("Import complete.")]
        I0011,
        /// <summary>
        /// The numbered lines name the Yes, No and Cancel buttons, and {0} is placed in front of
        /// them on its own line.
        /// </summary>
        [Description("{0}\n1.Press \"Yes\" to change the path.\n2.Press \"No\" to skip all the next conflicts.\n3.Press \"Cancel\" to ignore the path for all the next conflicts?")]
        I0012,
    }
}
