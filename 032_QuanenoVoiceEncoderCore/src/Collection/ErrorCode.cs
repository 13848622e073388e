using System.ComponentModel;
using System.Linq;
using System.Resources;

namespace Quaneno.VoiceEncoder.Core.Collection
{
    public enum ErrorCode
    {
        [Description("Duplicate file \"{0}\" with \"{1}\".")]
        E0000,
        [Description("File path error.")]
        E0001,
        /// <summary>
        /// {0} appears twice, so one argument fills both places.
        /// </summary>
        [Description("You are using an old version of {0} which is no longer supported. Some features may not work correctly. Please upgrade to {0} {1} or newer versions.")]
        E0002,
        [Description("Not device detected!")]
        E0004,
        [Description("Overrun the chip ROM size.")]
        E0007,
        [Description("AutoUpdate is not installed.")]
        E0008,
        [Description("Duplicate file name \"{0}\" with \"{1}\".")]
        E000D,
        [Description("Build .bin file failed! Please contact Quaneno for assistance.")]
        E000E, 
        [Description("{0} is occupied by {1}.")]
        E0010,
        /// <summary>
        /// Indexes are out of order in the text: argument 1 is the clock frequency and argument 2
        /// the bandwidth, even though the bandwidth is printed first.
        /// </summary>
        [Description("No. {0}: Bandwidth equal to or higher than {2} KHz is not supported for High Clock Frequency @ {1}.")]
        E0011,
        [Description("Generate file failed! Please contact Quaneno for assistance.")]
        E0012,
        [Description("SBC-2 algorithm not supported for demo function.")]
        E0013, 
        [Description("QIO Number not supported for demo function.")]
        E0014,
        [Description("Create to the path \"{0}\" is denied. Insufficient user permissions.")]
        E0015,
        [Description("Session cancelled!")]
        E0016,
        [Description("When {0} is {1}, sample rate should be between {2} and {3} KHz.")]
        E0017,
        [Description("Some files are not encoded. Do you want to quit?")]
        W0000,
        [Description("No. {0}: \"{1}\" is modified! Please re-assign the file.")]
        W0001,
        [Description("Section No. {0} is modified outside Voice_Encoder. Reload the file.")]
        W0002,
        [Description("Factor not support PCM of {0} series. Some factor of section in this demo or export will be changed from PCM to F12.")]
        W0003,
        /// <summary>
        /// {1} is printed before {0}: pass the series as the first argument and the sentence limit
        /// as the second.
        /// </summary>
        [Description("The maximum number of sentences is {1} of {0} series. Some sentences in this demo or export will be ignored.")]
        W0004,
        [Description("Play Speech is only one of {0} series. Some play time of voice or mute section in this demo or export will be different.")]
        W0005,
        [Description("Cannot find a suitable Play Speech. Some play time of voice or mute section in this demo or export will be different.")]
        W0006,
        [Description("No. {0}: Do not support QIQ and Mark encoding in NY5+. Please use VALNEBEX or Q-Code to specify the corresponding output pins.")]
        W0007,
        /// <summary>
        /// A pass-through template: the single argument becomes the whole message.
        /// </summary>
        [Description("{0}")]
        I0004,
    }

    /// <summary>
    /// Declares one generic method that returns a string for a value of any type.
    /// </summary>
    internal interface iTextTree
    {
        string GetText<T>(T value);
    }
}
