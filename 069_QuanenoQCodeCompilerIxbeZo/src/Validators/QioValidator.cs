/*
 * Checks the program's QIO section when one exists. Two or more settings give a single error on
 * the section. Otherwise each setting's mappings are checked: pins and indexes are tracked in
 * dictionaries to catch repeats. Pins must exist on the chip body and be output pins, and indexes
 * must lie between 1 and 32. Hardware PWM pins are then checked against the chip body whatever the
 * setting count was.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class QioValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var service = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Model.QCodeProgram>();
            // With no QIO section nothing is reported, and the hardware PWM check is skipped as
            // well.
            if (service.QioSection == null)
                return;
            var settings = service.QioSection.Settings;
            // True only for two or more settings; in that case no setting is checked individually,
            // and zero settings simply skips the loop.
            if (settings.Any() && settings.Count() != 1)
            {
                ec.Add(service.QioSection.Location, QCodeErrorId.MM_QIO_ONLY_ONE_ALLOWED);
            }
            else
            {
                foreach (var item in settings)
                {
                    validateSingleSetting(item, service.Option, ec, provider);
                }
            }

            // Runs even when the too-many-settings error has been added.
            validateHwPwm(service.QioSection, service.Option, ec, provider);
        }

        private void validateSingleSetting(QioSetting setting, Quaneno.QCode.Compiler.IxbeZo.Model.QCodeOption option, IErrorCollect ec, System.IServiceProvider provider)
        {
            // This is null when the body is not an IMicronMaskRom; the chip pin check is then
            // skipped, but the output-pin check still runs.
            var body = option.Body as IMicronMaskRom;
            //check on output pins
            var service = provider.GetService<IIxbeZoIoInfo>();
            //setup information about pins and index values
            Dictionary<PinName, ITextLocation> pinDict = new Dictionary<PinName, ITextLocation>();
            // Each dictionary keeps the location of the first occurrence; later repeats are
            // reported at their own locations.
            Dictionary<int, ITextLocation> indexDict = new Dictionary<int, ITextLocation>();
            //validation
            if (!setting.Mappings.Any())
            {
                // An empty setting is reported at its name, and nothing else in it is checked.
                ec.Add(setting.Name.Location, QCodeErrorId.MM_QIO_EMPTY_SETTING);
                return;
            }
            foreach (var mapping in setting.Mappings)
            {
                if (mapping.Pin != null)
                {
                    // Each repeat adds one error, so a pin mapped three times gives two errors;
                    // the chip and output checks run only for its first occurrence.
                    if (pinDict.ContainsKey(mapping.Pin.Name))
                    {
                        ec.Add(mapping.Pin.Location, QCodeErrorId.MM_IO_PIN_USED_TWICE, mapping.Pin.Name);
                    }
                    else
                    {
                        pinDict[mapping.Pin.Name] = mapping.Pin.Location;

                        if (body != null)
                        {
                            if (!body.Pins.Any(p => p.Port == mapping.Pin.Name.Port && p.Feet == mapping.Pin.Name.Feet))
                            {
                                ec.Add(mapping.Pin.Location, QCodeErrorId.PIN_NOT_ALLOWED, mapping.Pin.Name.ToString());
                            }
                        }

                        // This check does not depend on the chip body, so it runs for every
                        // first-seen pin.
                        if (!service.OutputPins.Any(p => p.Port == mapping.Pin.Name.Port && p.Feet == mapping.Pin.Name.Feet))
                        {
                            ec.Add(mapping.Pin.Location, QCodeErrorId.PIN_NOT_OUTPUT, mapping.Pin.Name.ToString());
                        }
                    }
                }

                // An index of -1 is treated as absent and skips both the duplicate check and the
                // range check.
                if (mapping.Index != null && mapping.Index.Value != -1)
                {
                    if (indexDict.ContainsKey(mapping.Index.Value))
                    {
                        ec.Add(mapping.Index.Location, QCodeErrorId.MM_QIO_INDEX_USED_TWICE, mapping.Index.Value);
                    }
                    else
                    {
                        indexDict[mapping.Index.Value] = mapping.Index.Location;
                    }

                    // The range is 1 to 32 inclusive, so 0 and 33 both fail; a repeated
                    // out-of-range index gets both the duplicate error and the range error.
                    if (mapping.Index.Value > 32 || mapping.Index.Value < 1)
                    {
                        ec.Add(mapping.Index.Location, QCodeErrorId.MM_QIO_INDEX_INVALID_RANGE, 1, 32);
                    }
                }
            }
            
        }

        private void validateHwPwm(QioModel model, Quaneno.QCode.Compiler.IxbeZo.Model.QCodeOption option, IErrorCollect ec, System.IServiceProvider provider)
        {
            // A null list means there are no hardware PWM pins to check.
            if (model.HwPwmPins == null)
                return;

            // Hardware PWM pins are checked only against an IMicronMaskRom body; with any other
            // body they produce no errors.
            if (model.HwPwmPins.Any() && option.Body != null && option.Body is IMicronMaskRom)
            {
                var pins = (option.Body as IMicronMaskRom).Pins;
                foreach(var hwpwm_pin in model.HwPwmPins)
                {
                    if (!pins.Any(pin=>pin.Port == hwpwm_pin.Name.Port && pin.Feet == hwpwm_pin.Name.Feet))
                    {
                        ec.Add(hwpwm_pin.Location, QCodeErrorId.PIN_NOT_ALLOWED, hwpwm_pin.Name.ToString());
                    }

                    // A pin missing from the chip was already reported above, so PWM support is
                    // checked only for pins that were found, and each pin gets at most one error.
                    var micronPin = pins.FirstOrDefault(pin => pin.Port == hwpwm_pin.Name.Port && pin.Feet == hwpwm_pin.Name.Feet);
                    if (micronPin != null)
                    {
                        if (!micronPin.Supports(MicronPinFunction.PWM))
                        {
                            ec.Add(hwpwm_pin.Location, QCodeErrorId.MM_QIO_HW_PWM_NOT_SUPPORTED, hwpwm_pin.ToString());
                        }
                    }
                }
            }
        }
    }
}
