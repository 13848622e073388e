using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T
{
    using ChipGroup = Quaneno.QCode.ChipGroup;

    /// <summary>
    /// Base for per-series chip option generation. A profile writes the program's pin settings
    /// into the chip's option body and converts it into a configuration block.
    /// </summary>
    internal abstract class ChipProfile
    {
        internal abstract ConfigBlockConvertResult GenerateOption(QCodeProgram prog);

        /// <summary>
        /// Series without a profile get EmptyProfile, which throws when GenerateOption is called.
        /// </summary>
        public static ChipProfile GetProfile(ChipGroup series)
        {
            switch (series)
            {
                case ChipGroup.NY9TA:
                    return new NY9TChipProfile();
                default:
                    return new EmptyProfile();
            }
        }
    }

    /// <summary>
    /// NY9T option body: every chip pin takes the settings of the mapped pin of the same port and
    /// foot; pins the mapping does not hold keep the body's values.
    /// </summary>
    internal class NY9TChipProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgram prog)
        {
            // The option body must be a micron body with NY9T pins, or the casts throw.
            var rom = (IMicronMaskRom)prog.Option.Body;
            foreach (var mp in rom.Pins)
            {
                var pin = prog.IOPinMapping.Pins.FirstOrDefault(o => o.Port == mp.Port && o.Feet == mp.Feet);
                if (pin != null)
                {
                    ((NY9TMicronPin)mp).LoadFrom(pin);
                }
            }
            return ConfigBlockConverter.ConvertFrom(rom);
        }
    }

    /// <summary>
    /// Fallback for unknown chip series. Asking it for options always fails.
    /// </summary>
    internal class EmptyProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgram prog)
        {
            throw new NotSupportedException("No option profile for this chip series.");
        }
    }
}
