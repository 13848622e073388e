/*
 * Lists the converter's error and warning codes and, after them, the layouts used to build full
 * messages. Only the layout members carry Description attributes, and their text holds
 * composite-format placeholders.
 */
using System.ComponentModel;

namespace Quaneno.MIDIConverter.Collection {
    /// <summary>
    /// Members take implicit values by position: None is 0, E0000 is 1, E0001 is 2 and E0003 is 3,
    /// so adding or removing a member shifts every later value.
    /// </summary>
    internal enum MidiErrorCode {
        None,
        E0000,
        E0001,
        E0003,
        E0004,
        E0005,
        E0006,
        E0007,
        E0008,
        E0009,
        E0010,
        E0011,
        E0012,
        E0013,
        E0014,
        E0015,
        E0016,
        E0017,
        E0018,
        E0019,
        E0020,
        E0021,
        E0022,
        E0023,
        E0024,
        E0025,
        E0026,
        E0027,
        E0028,
        E0029,
        E0030,
        E0031,
        E0032,
        E0033,
        E0034,
        E0035,
        E0036,
        E0037,
        E0038,
        E0039,
        E0040,
        E0041,
        E0042,
        /// <summary>
        /// Warnings follow the errors, with W0000 at 43 and W0017 at 60.
        /// </summary>
        W0000,
        W0001,
        W0002,
        W0003,
        W0004,
        W0005,
        W0006,
        W0007,
        W0008,
        W0009,
        W0010,
        W0011,
        W0012,
        W0013,
        W0014,
        W0015,
        W0016,
        W0017,
        /// <summary>
        /// Layouts of the full message texts; the error codes above have their texts in the
        /// language resources.
        /// </summary>
        [Description("Error: {0}")]
        MidiConverterErrorFormat,
        [Description("Warning: {0}")]
        MidiConverterErrorFormatWarning,
        [Description("E{0}: {1}")]
        MIDIFileErrorMessage,
        [Description("W{0}: {1}")]
        MIDIWarningMessage,
        /// <summary>
        /// The location layouts use seven format arguments, {0} to {6}; formatting them through
        /// string.Format with fewer arguments throws FormatException.
        /// </summary>
        [Description("E{0} CH{1} M{2}:B{3}:T{4} {5}: {6}")]
        MIDIFileErrorLocationMessage,
        [Description("W{0} CH{1} M{2}:B{3}:T{4} {5}: {6}")]
        MIDIWarningLocationMessage,
        /// <summary>
        /// The FileHasConvertedPlus layouts insert one extra argument at {1} and shift every later
        /// placeholder by one, so their location variants need eight arguments.
        /// </summary>
        [Description("E{0} {1}: {2}")]
        MIDIFileErrorFileHasConvertedPlusMessage,
        [Description("W{0} {1}: {2}")]
        MIDIWarningFileHasConvertedPlusMessage,
        [Description("E{0} {1} CH{2} M{3}:B{4}:T{5} {6}: {7}")]
        MIDIFileErrorLocationFileHasConvertedPlusMessage,
        [Description("W{0} {1} CH{2} M{3}:B{4}:T{5} {6}: {7}")]
        MIDIWarningLocationFileHasConvertedPlusMessage,
    }
}
