/*
 * Checks the action I/O section of a program and reports problems through the error collector.
 * Validate runs the steps in order. First it checks AIO options for clashes with global options
 * and for their value range. Next it checks pins against the chip body and its output-pin table.
 * Then it checks configs against a naming-chosen policy along with their action labels. Last, it
 * checks the vdx setting, but only when at least one config exists. The policies are private
 * strategies that share one interface; validateConfigs picks one and applies it to every config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class ActionValidator : INy6Validator
    {
        /// <summary>
        /// The pin and config steps use this provider given at construction, while the vdx step
        /// uses the program context's provider.
        /// </summary>
        private IServiceProvider _provider = null;

        #region policy

        private interface IValidatePolicy
        {
            void Validate(IErrorCollect ec, QCodeAioConfig config);
        }

        /// <summary>
        /// Used when every config label follows the svio/mvio naming. A single config may map at
        /// most one item, and a multi config needs at least two items and no more than there are
        /// pins.
        /// </summary>
        private class LegacyValidatePolicy : IValidatePolicy
        {
            private NY6.Services.IActionService _service;
            public LegacyValidatePolicy(NY6.Services.IActionService service)
            {
                _service = service;
            }
            #region IValidatePolicy 成员

            public void Validate(IErrorCollect ec, QCodeAioConfig config)
            {
                if (_service.IsSingle(config))
                {
                    if (config.Items.Count > 1)
                        ec.Add(config.Location, QCodeErrorId.TooManyActionMappings, 1);
                }
                if (_service.IsMulti(config))
                {
                    if (config.Items.Count < 2)
                        ec.Add(config.Location, QCodeErrorId.ActionMultiShouldHaveMoreThan2Mappings);
                    if (config.Items.Count > _service.Pins.Count())
                        ec.Add(config.Location, QCodeErrorId.TooManyActionMappings, _service.Pins.Count());
                }
            }

            #endregion
        }

        /// <summary>
        /// Used for any other naming. Only multi configs are checked, and their item count must
        /// equal the pin count exactly; with 4 pins, for example, both 3 and 5 items are reported.
        /// </summary>
        private class ResonableValidatePolicy : IValidatePolicy
        {
            private NY6.Services.IActionService _service;
            public ResonableValidatePolicy(NY6.Services.IActionService service)
            {
                _service = service;
            }
            #region IValidatePolicy 成员

            public void Validate(IErrorCollect ec, QCodeAioConfig config)
            {
                if (_service.IsMulti(config))
                {
                    if (config.Items.Count != _service.Pins.Count())
                        ec.Add(config.Location, QCodeErrorId.ActionMultiShouldBeSameWithPinCount, _service.Pins.Count());
                }
            }

            #endregion
        }


        #endregion

        public ActionValidator(IServiceProvider provider)
        {
            _provider = provider;
        }

        #region INy6Validator 成员

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            ActionIoModel aio = prog.AioSection;

            this.validateOptions(ec, aio, prog.Option);

            this.validatePins(ec, aio.Pins, _provider);
            this.validateConfigs(ec, aio.Configs, _provider);

            if (aio.Configs.Any())
                this.validateVdx(ec, prog.Context.ServiceProvider);
        }

        #endregion


        private void validateOptions(IErrorCollect ec, ActionIoModel aio, QCodeOption option)
        {
            QCodeAioOption aioDebounce;

            // When the AIO debounce and the global hard debounce are both set, an error goes to
            // each of the two locations, and each error names the other setting.
            if (aio.Options.TryGetValue(OptionId.RcDebounce, out aioDebounce)
                && option.IsOptionSet(OptionId.HardDebounce))
            {
                ec.Add(aioDebounce.Location, QCodeErrorId.DuplicatedIoSetting, OptionId.RcDebounce.QcText(), OptionId.HardDebounce.QcText());
                ec.Add(option.GetOptionLocation(OptionId.HardDebounce), QCodeErrorId.DuplicatedIoSetting, OptionId.HardDebounce.QcText(), OptionId.RcDebounce.QcText());
            }

            QCodeAioOption aioSpeed;

            if (aio.Options.TryGetValue(OptionId.Speed, out aioSpeed)
                && option.IsOptionSet(OptionId.Baud))
            {
                ec.Add(aioSpeed.Location, QCodeErrorId.DuplicatedIoSetting, OptionId.Speed.QcText(), OptionId.Baud.QcText());
                ec.Add(option.GetOptionLocation(OptionId.Baud), QCodeErrorId.DuplicatedIoSetting, OptionId.Baud.QcText(), OptionId.Speed.QcText());
            }

            // validate the setting value range
            if (aioSpeed != null)
            {
                // The two checks are independent, so one value can trigger both. A value of 10 is
                // below 20 and within 4 to 60, giving an error and a warning; 30 gives only the
                // warning; 100 gives neither.
                int debounceValue = (int)aioSpeed.Value;
                if (debounceValue < 20 || debounceValue > 150)
                    ec.Add(aioSpeed.Location, QCodeErrorId.OutOfPossibility);
                if (debounceValue >= 4 && debounceValue <= 60)
                    ec.Add(aioSpeed.Location, QCodeWarningId.RcDebounceDividedByFour);
            }
        }

        private void validatePins(IErrorCollect ec, IEnumerable<PinModel> pins, IServiceProvider provider)
        {
            NY6.Services.IOptionService service = provider.GetService<NY6.Services.IOptionService>();

            IMicronMaskRom body = service.Body as IMicronMaskRom;
            // Pins are checked only when the option service's body is an IMicronMaskRom; otherwise
            // the step returns without reporting anything.
            if (service.Body == null || !(service.Body is IMicronMaskRom)) return;

            // Exactly one pin is an error reported at that pin, while having no pins at all is
            // allowed.
            if (pins.Any() && pins.Count() < 2)
                ec.Add(pins.First().Location, QCodeErrorId.PinLessThanTwo);

            foreach (var pin in pins)
            {
                // A pin matches a body pin when both port and feet are equal. A pin matching no
                // body pin is unsupported, and one that does match must also appear in the
                // output-pin mappings.
                var bodyPin = body.Pins.FirstOrDefault(p => (p.Port == pin.Name.Port) && (p.Feet == pin.Name.Feet));

                if (bodyPin == null)
                    ec.Add(pin.Location, QCodeErrorId.UnsupportedPinValue, pin.Name.ToString());
                else
                {
                    var ioMappings = provider.GetService<IOPinMappings.INY6IoInfo>();
                    if (!ioMappings.OutputPins.Any(p => p.Port == pin.Name.Port && p.Feet == pin.Name.Feet))
                        ec.Add(pin.Location, QCodeErrorId.PinCanntAssignAsOutput, pin.Name.ToString());
                }
            }

            // Action Pin不能重复定义
            var wrongs = from p in pins
                         group p by p.Name into g
                         where g.Count() > 1
                         from gp in g
                         select gp;

            // Every member of a group sharing a name is reported, so a name used twice yields two
            // errors, one at each definition.
            foreach (var pin in wrongs)
            {
                ec.Add(pin.Location, QCodeErrorId.DuplicatedPath, pin.Name.ToString());
            }
        }

        private void validateConfigs(IErrorCollect ec, IEnumerable<QCodeAioConfig> configs, IServiceProvider provider)
        {
            NY6.Services.IActionService service = provider.GetService<NY6.Services.IActionService>();

            Regex oldnaming = new Regex(@"^(s|m)vio\d+$", RegexOptions.IgnoreCase);

            IValidatePolicy policy;
            // All is true for an empty sequence, so with no configs the legacy policy is picked,
            // though the loop then has nothing to check.
            if (configs.All(c => oldnaming.IsMatch(c.Label)))
            {
                policy = new LegacyValidatePolicy(service);
            }
            else
            {
                policy = new ResonableValidatePolicy(service);
            }

            foreach (QCodeAioConfig conf in configs)
            {
                policy.Validate(ec, conf);


                // Action 标签的格式验证
                var configItemValidator = provider.GetService<NY6.Services.IActionFileService>();
                foreach (QCodeAioConfigItem item in conf.Items)
                {
                    // Only items with an output are checked, and each one whose text fails
                    // checkTarget gets an error at its own location.
                    if (item.HasOutput() && !checkTarget(item.ToString(), configItemValidator))
                    {
                        ec.Add(item.Location, QCodeErrorId.ActionLabelMustMatchExistedActionFileFormat, item.ToString());
                    }
                }

                // A config whose items all lack an output, including one with no items, gets an
                // error at the config itself.
                if (conf.Items.All(i => !(i.HasOutput())))
                {
                    ec.Add(conf.Location, QCodeErrorId.ActionNoConfigItems);
                }
            }
        }

        private bool checkTarget(string actionLabel, NY6.Services.IActionFileService files)
        {
            // The label must be two word-character runs joined by one dot, such as "door.open";
            // "a.b.c", or a label without a dot, fails here before any lookup.
            string pattern = @"^(?<FILE>\w+)\.(?<SIG>\w+)$";
            Regex regPattern = new Regex(pattern);

            Match matchResult = regPattern.Match(actionLabel);
            if (!matchResult.Success) return false;

            string fileId;
            QCodeActionFile fileContext;
            QCodeActionEntry action;

            return files.TryGetActionEntry(actionLabel, out fileId, out fileContext, out action);
        }

        private void validateVdx(IErrorCollect ec, IServiceProvider provider)
        {
            // 验证 vdx 设置
            NY6.Services.IVdxService service = provider.GetService<NY6.Services.IVdxService>();

            // When any vdx pin exists, the locations of all signals on all vdx pins are gathered,
            // and a single error is reported at the location with the smallest start line.
            if (service.VdxPins.Any())
            {
                var locs = new List<ITextLocation>();

                foreach (var pin in service.VdxPins)
                {
                    locs.AddRange(service.SignalsOnPin(pin).Select(kvp => kvp.Item2));
                }

                ITextLocation loc = locs.OrderBy(l => l.StartLine).First();
                ec.Add(loc, QCodeErrorId.VdxPinMapOrder);
            }
        }
    }
}
