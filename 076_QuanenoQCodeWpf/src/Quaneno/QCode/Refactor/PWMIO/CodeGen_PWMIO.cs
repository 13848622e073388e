/*
 * Builds the PWM-IO code section from values a caller sets first in Files, Option, Multi and
 * Single. Generate writes statements in a fixed order: the file assignments, then each option that
 * is set, then the multi-pin and single-pin signals. The two signal generators append their
 * statements onto the same section.
 */
using System.Collections.Generic;
using System.Globalization;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Refactor.PWMIO
{
    /// <summary>
    /// The "[PWM-IO]" section: the PWM IO files, the frame rates (software in Hz, the hardware
    /// ports PB and PD in kHz), conversion mode and refresh rate, then the multi-pin and
    /// single-pin PWM signals. An option left unset (0 or empty) is not written.
    /// </summary>
    public class CodeGen_PWMIO
    {
        public const string SECTION = "PWM-IO";

        public FileList Files { get; } = new FileList();

        public PWMIOOptionCodeGen Option { get; } = new PWMIOOptionCodeGen();

        public MultiSignalCodeGen Multi { get; } = new MultiSignalCodeGen();

        public SingleSignalCodeGen Single { get; } = new SingleSignalCodeGen();

        public CodeSection Generate()
        {
            var section = CodeGenerator.CreateSection(SECTION);
            // FileList is a plain list, so files come out in the order they were added, and a
            // repeated label is written again rather than merged.
            foreach (var file in Files)
            {
                section.Statements.Add(CodeGenerator.CreateFileAssignStatement(file.Key, file.Value));
            }
            if (Option.SW_FrameRate > 0)
            {
                // Only positive rates are written, so a negative value is skipped just like 0. For
                // example, SW_FrameRate 32 becomes "32Hz".
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_PWM.SW_FrameRate, Option.SW_FrameRate.ToString(CultureInfo.InvariantCulture) + "Hz"));
            }
            if (Option.PB_FrameRate > 0)
            {
                // The invariant culture keeps a decimal point in the float, so 1.5 is written
                // "1.5KHz" on any locale, never "1,5KHz".
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_PWM.PB_FrameRate, Option.PB_FrameRate.ToString(CultureInfo.InvariantCulture) + "KHz"));
            }
            if (Option.PD_FrameRate > 0)
            {
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_PWM.PD_FrameRate, Option.PD_FrameRate.ToString(CultureInfo.InvariantCulture) + "KHz"));
            }
            // Mode is written exactly as set, with no trimming or checking; null, empty or blank
            // skips it.
            if (!string.IsNullOrWhiteSpace(Option.Mode))
            {
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_PWM.MODE, Option.Mode));
            }
            if (Option.FreshRate > 0)
            {
                // For example, FreshRate 2.5 is written "2.5ms".
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_PWM.FRESH_RATE, Option.FreshRate.ToString(CultureInfo.InvariantCulture) + "ms"));
            }
            Multi.Generate(section);
            Single.Generate(section);
            return section;
        }

        public class FileList : List<KeyValuePair<string, string>>
        {
            /// <summary>
            /// This overload lets callers add a label and a path directly, including inside a
            /// collection initializer.
            /// </summary>
            public void Add(string label, string path)
            {
                Add(new KeyValuePair<string, string>(label, path));
            }
        }

        public class PWMIOOptionCodeGen
        {
            public int SW_FrameRate { get; set; }

            public float PB_FrameRate { get; set; }

            public float PD_FrameRate { get; set; }

            public string Mode { get; set; }

            public float FreshRate { get; set; }
        }
    }
}
