/*
 * Checks the QIO section. An absent or empty section is skipped, and more than one setting is a
 * single error that ends the check. A lone setting has its pin mappings and indexes checked. Each
 * pin must be unique within the setting, present on the option's body when that body is an
 * IMicronMaskRom, and among the output pins from INY45IoInfo. Each index other than -1 must lie
 * between 1 and 32.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class QioValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            if (prog.QioSection == null || !prog.QioSection.Settings.Any())
            {
                return;
            }

            var settings = prog.QioSection.Settings;
            // Two or more settings add one TooManyQioSection and skip every per-setting check.
            if (settings.Any() && settings.Count() != 1)
            {
                ec.Add(prog.QioSection.Location, QCodeErrorId.TooManyQioSection);
                return;
            }

            foreach (var setting in settings)
            {
                validateSingleSetting(setting, prog.Option, ec, prog.Context.ServiceProvider);
            }
        }

        void validateSingleSetting(QioSetting setting, QCodeOption option, IErrorCollect ec, IServiceProvider provider)
        {
            //1. Pin check

            var micron = option.Body as IMicronMaskRom;
            var ioinfo = provider.GetService<INY45IoInfo>();

            // Records the first location of each pin; only the keys are read, to detect repeats.
            Dictionary<PinName, Quaneno.Core.ITextLocation> pins = new Dictionary<PinName, Quaneno.Core.ITextLocation>();
            if (!setting.Mappings.Any())
            {
                ec.Add(setting.Name.Location, QCodeErrorId.QioMappingIsEmpty);
            }
            foreach (var mapping in setting.Mappings)
            {
                if (mapping.Pin != null)
                {
                    // A repeated pin is reported at its own location and skips the body and
                    // output-pin checks, which already ran for its first use.
                    if (pins.ContainsKey(mapping.Pin.Name))
                    {
                        ec.Add(mapping.Pin.Location, QCodeErrorId.DuplicateQioMapping, mapping.Pin.Name);
                    }
                    else
                    {
                        pins[mapping.Pin.Name] = mapping.Pin.Location;
                        // Pins match on Port and Feet. When the body is not an IMicronMaskRom this
                        // check is skipped and only the output-pin check applies.
                        if (micron != null && !micron.Pins.Any(p => p.Port == mapping.Pin.Name.Port && p.Feet == mapping.Pin.Name.Feet))
                        {
                            ec.Add(mapping.Pin.Location, QCodeErrorId.QioPinAndOptionPinMismatch, mapping.Pin.Name.ToString());
                        }

                        if (!ioinfo.OutputPins.Any(p => p.Port == mapping.Pin.Name.Port && p.Feet == mapping.Pin.Name.Feet))
                        {
                            ec.Add(mapping.Pin.Location, QCodeErrorId.SpecifyOutputPin, mapping.Pin.Name.ToString());
                        }
                    }
                }

                //2. Index check
                if (mapping.Index != null)
                {

                    // -1 is exempt. Otherwise 0 and 33 are reported, while 1 and 32 pass. The
                    // index is checked even when Pin is null.
                    if (mapping.Index.Value != -1)

                        if (mapping.Index.Value > 32 || mapping.Index.Value < 1)
                        {
                            ec.Add(mapping.Index.Location, QCodeErrorId.QioMappingIndexOutOfRange, 1, 32);
                        }
                }
            }
        }


    }
}
