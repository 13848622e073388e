/*
 * Exposes chip option settings as typed properties: a mask ROM body, chip family and series, a
 * random value and a clock time base. It also gives generic access by option id.
 */
using System;
using System.Diagnostics.Contracts;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Properties;
using Quaneno.QCode.Compiler.NY9T.Validators;

using Quaneno.Tools;


namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface IOptionService
    {
        IMaskRom Body { get; }

        ChipFamily ChipFamily { get; }

        ChipGroup ChipSeries { get; }

        int Random { get; }

        ClockTimeBase Timebase { get; }

        /// <summary>
        /// Returns object, so callers must cast the value to the type that the option id carries.
        /// </summary>
        object GetValue(OptionId id);

        bool IsOptionSet(OptionId id);
    }
}
