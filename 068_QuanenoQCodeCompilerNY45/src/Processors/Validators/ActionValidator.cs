/*
 * Checks the action-IO section of a program: option conflicts and frame rate, the action pins on
 * Micron mask-ROM bodies, the action configs and their voice targets, and conflicts with VDX pins.
 * Validate runs these steps in a fixed order and reads shared state from services it resolves from
 * the provider. Configs are checked by one of two policies, chosen from how all config labels are
 * named.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class ActionValidator : INy45Validator
    {
        private IServiceProvider _provider;

        public ActionValidator(IServiceProvider provider)
        {
            _provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            var aio = prog.AioSection;

            validateOptions(ec, aio, prog.Option, _provider);

            validatePins(ec, aio.Pins, _provider);

            validateConfig(ec, aio.Configs, _provider);

            // The VDX conflict check runs only when at least one action config exists. With no
            // configs, VDX pins carrying signals raise no error.
            if (aio.Configs.Any())
            {
                validateVdx(ec, _provider);
            }
        }

        private void validateOptions(IErrorCollect ec, ActionIoModel aio, QCodeOption option, IServiceProvider provider)
        {
            QCodeAioOption aioOption;
            // Each conflict is reported twice, once at each option's location, and each report
            // names its own option first. Here the AIO option UseADvance is checked against the
            // program-level option SOutEdge.
            if (aio.Options.TryGetValue(OptionId.UseADvance, out aioOption))
            {
                if (option.IsOptionSet(OptionId.SOutEdge))
                {
                    ec.Add(aioOption.Location, QCodeErrorId.E_TwoOptionConflict, OptionId.UseADvance.QcText(), OptionId.SOutEdge.QcText());
                    ec.Add(option.GetOptionLocation(OptionId.SOutEdge), QCodeErrorId.E_TwoOptionConflict, OptionId.SOutEdge.QcText(), OptionId.UseADvance.QcText());
                }
            }
            QCodeAioOption useEdgeOption;
            if (aio.Options.TryGetValue(OptionId.UseEdge, out useEdgeOption))
            {
                if (option.IsOptionSet(OptionId.UseLevel))
                {
                    ec.Add(useEdgeOption.Location, QCodeErrorId.E_TwoOptionConflict, OptionId.UseEdge.QcText(), OptionId.UseLevel.QcText());
                    ec.Add(option.GetOptionLocation(OptionId.UseLevel), QCodeErrorId.E_TwoOptionConflict, OptionId.UseLevel.QcText(), OptionId.UseEdge.QcText());
                }
            }

            var actService = provider.GetService<IActionService>();
            // The error range is 20–150 and the warning range is 4–60, and the two checks are
            // independent. A rate of 30 gives only the warning, 10 gives both, and 200 gives only
            // the error.
            if (actService.FrameRate < 20 || actService.FrameRate > 150)
            {
                ec.Add(actService.GetFrameRateLocation(), QCodeErrorId.E_ActionFrameRateOutOfRange);
            }
            if( actService.FrameRate >= 4 && actService.FrameRate <= 60 )
            {
                ec.Add(actService.GetFrameRateLocation(), QCodeWarningId.W_DISCOURAGED_ACTIONFILE_FRAMERATE_OPTION);
            }
        }

        private void validatePins(IErrorCollect ec, IEnumerable<PinModel> pins, IServiceProvider provider)
        {
            var optService = provider.GetService<IOptionService>();
            // Pin checks apply only when the chip body is a Micron mask ROM. Every other body
            // returns here with no pin errors.
            if (optService.Body == null || !(optService.Body is IMicronMaskRom))
            {
                return;
            }

            // This fires only for exactly one pin. The merged location then starts and ends at
            // that pin, because First and Last are the same element.
            if (pins.Any() && pins.Count() < 2)
            {
                var loc = TextLocationUtil.Merge(pins.First().Location, pins.Last().Location);
                ec.Add(loc, QCodeErrorId.E_MicronMrActionPinNotDirectInput);
            }

            var mr = optService.Body as IMicronMaskRom;
            foreach (var pin in pins)
            {
                // A pin matches when both Port and Feet are equal. A pin missing from the mask ROM
                // gets only the not-found error. A pin that exists but is not among the NY45
                // output pins gets the unsupported-output error.
                var targetPin = mr.Pins.FirstOrDefault(p => p.Port == pin.Name.Port && p.Feet == pin.Name.Feet);
                if (targetPin == null)
                {
                    ec.Add(pin.Location, QCodeErrorId.E_PIN_NOT_FOUN, pin.Name.ToString());
                }
                else if (!provider.GetService<INY45IoInfo>().OutputPins.Any(p => p.Port == pin.Name.Port && p.Feet == pin.Name.Feet))
                {
                    ec.Add(pin.Location, QCodeErrorId.E_IO_OUTPUT_PIN_NOTSUP, pin.Name.ToString());
                }
            }

            // Pins are grouped by Name, and every member of any group larger than one is reported.
            // Two uses of the same pin give two errors, one at each location.
            var duplicate = from x in pins
                            group x by x.Name into g
                            where g.Count() > 1
                            from y in g
                            select y;

            foreach (var dup in duplicate)
            {
                ec.Add(dup.Location, QCodeErrorId.E_DirectInputPinsDup, dup.Name.ToString());
            }
        }

        private void validateConfig(IErrorCollect ec, IEnumerable<QCodeAioConfig> configs, IServiceProvider provider)
        {
            var actService = provider.GetService<IActionService>();
            var vioService = provider.GetService<IVioFileService>();

            IValidatePolicy policy;
            Regex oldnaming = new Regex("^(s|m)vio\\d+$", RegexOptions.IgnoreCase);
            // The legacy policy is used only when every label matches svio or mvio followed by
            // digits, ignoring case. For example, "SVIO3" and "mvio12" both match. A single label
            // such as "vio1" switches every config to the other policy.
            if (configs.All(c => oldnaming.IsMatch(c.Label)))
            {
                policy = new LegacyValidatePolicy(actService);
            }
            else
            {
                policy = new ResonableValidatePolicy(actService);
            }

            foreach (var cfg in configs)
            {
                policy.Validate(ec, cfg);

                foreach (var item in cfg.Items)
                {
                    // An item counts as an output only if HasOutput is true. Its text must then
                    // resolve through checkTarget to a file and a signal.
                    if (item.HasOutput() && !checkTarget(item.ToString(), vioService))
                    {
                        ec.Add(item.Location, QCodeErrorId.E_ActionTargetVoiceNotFound, item.ToString());
                    }                    
                }

                // A config whose items all lack output gets one error at the config location. A
                // config with no items also reaches this error, because All is true on an empty
                // sequence.
                if (cfg.Items.All(i => !i.HasOutput()))
                {
                    ec.Add(cfg.Location, QCodeErrorId.E_ActionLabelNoOutputInItem);
                }
            }
        }

        /// <summary>
        /// Resolves text of the form FILE.SIG, where both parts are word characters. For example,
        /// "drum.kick" looks up the file "drum", then compares "kick" without case against each
        /// label's Label and Name. Text with no dot, or with more than one, returns false.
        /// </summary>
        bool checkTarget(string actionLabel, IVioFileService files)
        {
            Regex path = new Regex(@"^(?<FILE>\w+)\.(?<SIG>\w+)$");
            var result = path.Match(actionLabel);
            if (!result.Success)
            {
                return false;
            }

            var file = files.GetFileByName(result.Groups["FILE"].Value);
            if (file == null)
            {
                return false;
            }

            string sigLabel = result.Groups["SIG"].Value;
            return file.Labels.Any(l => string.Compare(sigLabel, l.Label, true) == 0 || string.Compare(sigLabel, l.Name, true) == 0);
        }

        private void validateVdx(IErrorCollect ec, IServiceProvider provider)
        {
            var vdxService = provider.GetService<IVdxService>();
            if (!vdxService.VdxPins.Any())
            {
                return;
            }

            var locations = new List<ITextLocation>();
            foreach (var vdxPin in vdxService.VdxPins)
            {
                // If no signals are found on any vdx pin the list stays empty and nothing is
                // reported.
                locations.AddRange(vdxService.SignalsOnPin(vdxPin).Select(kvp => kvp.Item2));
            }

            // Signal locations from every VDX pin are pooled, and only the earliest by StartLine
            // is reported. The result is a single error, however many conflicting signals exist.
            var firstLocation = locations.OrderBy(loc => loc.StartLine).FirstOrDefault();
            if (firstLocation != null)
            {
                ec.Add(firstLocation, QCodeErrorId.E_VdxPinConflictWithAction);
            }
        }

        private interface IValidatePolicy
        {
            void Validate(IErrorCollect ec, QCodeAioConfig config);
        }

        /// <summary>
        /// Under the legacy rules, a single config may have at most one item. A multi config needs
        /// at least two items and no more than the pin count. With 3 pins, 2 items pass here.
        /// </summary>
        private class LegacyValidatePolicy : IValidatePolicy
        {
            private IActionService _service;

            public LegacyValidatePolicy(IActionService service)
            {
                _service = service;
            }

            public void Validate(IErrorCollect ec, QCodeAioConfig config)
            {
                if (_service.IsSingle(config) && config.Items.Count > 1)
                {
                    ec.Add(config.Location, QCodeErrorId.E_ActionItemCountExceedPinCount, 1);
                }

                if (_service.IsMulti(config))
                {
                    if (config.Items.Count < 2)
                    {
                        ec.Add(config.Location, QCodeErrorId.E_ActionMultiLabelItemCountNotEnough);
                    }

                    if (config.Items.Count > _service.Pins.Count())
                    {
                        ec.Add(config.Location, QCodeErrorId.E_ActionItemCountExceedPinCount, _service.Pins.Count());
                    }
                }
            }
        }

        /// <summary>
        /// A multi config must have exactly as many items as there are pins. With 3 pins, 2 items
        /// fail here, although the legacy policy would accept them. Single configs get no checks
        /// under this policy.
        /// </summary>
        private class ResonableValidatePolicy : IValidatePolicy
        {
            private IActionService _service;

            public ResonableValidatePolicy(IActionService service)
            {
                _service = service;
            }

            public void Validate(IErrorCollect ec, QCodeAioConfig config)
            {
                if (_service.IsMulti(config) && config.Items.Count != _service.Pins.Count())
                {
                    ec.Add(config.Location, QCodeErrorId.E_ActionVioCountNotEqualToPinCount, _service.Pins.Count());
                }
            }
        }
    }
}
