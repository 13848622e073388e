/*
 * Holds PWM IO settings: frame rates, refresh rate and mode with fixed defaults, plus get-only
 * lists of pins, files, single signals and signal groups that callers fill in place and that are
 * never null.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Core
{
    public class PWMIO
    {
        public int SW_PWMIO_Frame_Rate { get; set; } = 122;

        public float HW_PWMIO_PB_Frame_Rate { get; set; } = 7.8f;
        public float HW_PWMIO_PD_Frame_Rate { get; set; } = 7.8f;

        public int HW_PWMIO_FrameRate { get; set; } = 7812;

        public float FreshRate { get; set; } = 10.24f;

        public PWMIOMode Mode { get; set; } = PWMIOMode.Sample;

        public IList<IoPin> Pins { get; } = new List<IoPin>();
        public IList<PWMFile> Files { get; } = new List<PWMFile>();
        public IList<SinglePWM> Single { get; } = new List<SinglePWM>();
        public IList<PWMGroup> Multi { get; } = new List<PWMGroup>();
    }

    public class PWMFile
    {
        public string Label { get; set; }
        public string FilePath { get; set; }
    }

    public class PWMSignal
    {
        public string File { get; set; }
        public string Signal { get; set; }

        public override string ToString()
        {
            // Both parts must be non-blank to give "File.Signal". Example: File "a" and Signal "b"
            // give "a.b", while a missing or whitespace part gives "X".
            if (!string.IsNullOrWhiteSpace(File) && !string.IsNullOrWhiteSpace(Signal))
                return File + "." + Signal;
            else
                return "X";
        }
    }

    public class SinglePWM
    {
        public string Label { get; set; }
        public PWMSignal Signal { get; set; }
    }


    public class PWMGroup
    {
        public string Label { get; set; }
        public IList<PWMSignal> Signals { get; } = new List<PWMSignal>();
    }
}
