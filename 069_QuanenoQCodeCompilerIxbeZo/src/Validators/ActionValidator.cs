using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// Validates the action I/O section: output pins, action mappings and vdx pin ordering.
    /// Old-style labels (svioN / mvioN) keep the legacy mapping counts; any other label switches
    /// all configs to one mapping per pin.
    /// </summary>
    internal class ActionValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var service = provider.GetService<IActionService>();

            validateFrameRate(ec, service);
            validatePins(ec, service.Pins, provider);
            validateConfigs(ec, service, provider);

            // The vdx check runs only when at least one config exists.
            if (service.Configs.Any())
                validateVdx(ec, provider);
        }

        /// <summary>
        /// The action frame rate, when given, must be a positive number of frames per second.
        /// </summary>
        private void validateFrameRate(IErrorCollect ec, IActionService service)
        {
            if (service.IsOptionSet(OptionId.ACTION_FRAMERATE) && service.FrameRate <= 0)
            {
                ec.Add(service.GetFrameRateLocation(), QCodeErrorId.OutOfPossibility);
            }
        }

        private void validatePins(IErrorCollect ec, IEnumerable<PinModel> pins, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            var body = options.Body as IMicronMaskRom;
            // Pin checks are skipped entirely when the selected body is not an IMicronMaskRom.
            if (body == null) return;

            // A single pin is an error, but zero pins is allowed.
            if (pins.Any() && pins.Count() < 2)
                ec.Add(pins.First().Location, QCodeErrorId.PinLessThanTwo);

            var io = provider.GetService<IIxbeZoIoInfo>();
            foreach (var pin in pins)
            {
                // A pin must first exist on the body, and only then is it checked against the
                // output-capable pins.
                var bodyPin = body.Pins.FirstOrDefault(p => p.Port == pin.Name.Port && p.Feet == pin.Name.Feet);
                if (bodyPin == null)
                    ec.Add(pin.Location, QCodeErrorId.UnsupportedPinValue, pin.Name.ToString());
                else if (!io.OutputPins.Any(p => p.Port == pin.Name.Port && p.Feet == pin.Name.Feet))
                    ec.Add(pin.Location, QCodeErrorId.PinCanntAssignAsOutput, pin.Name.ToString());
            }

            // An action pin may be named only once.
            var wrongs = from p in pins
                         group p by p.Name.ToString() into g
                         where g.Count() > 1
                         from gp in g
                         select gp;
            foreach (var pin in wrongs)
            {
                ec.Add(pin.Location, QCodeErrorId.DuplicatedPath, pin.Name.ToString());
            }
        }

        private void validateConfigs(IErrorCollect ec, IActionService service, IServiceProvider provider)
        {
            var configs = service.Configs.ToList();
            var files = provider.GetService<IActionFileService>();
            var oldnaming = new Regex(@"^(s|m)vio\d+$", RegexOptions.IgnoreCase);
            var legacy = configs.All(c => oldnaming.IsMatch(c.Label ?? ""));
            var pinCount = service.Pins.Count();

            foreach (QCodeAioConfig conf in configs)
            {
                if (legacy)
                {
                    if (service.IsSingle(conf) && conf.Items.Count > 1)
                        ec.Add(conf.Location, QCodeErrorId.TooManyActionMappings, 1);
                    if (service.IsMulti(conf))
                    {
                        if (conf.Items.Count < 2)
                            ec.Add(conf.Location, QCodeErrorId.ActionMultiShouldHaveMoreThan2Mappings);
                        if (conf.Items.Count > pinCount)
                            ec.Add(conf.Location, QCodeErrorId.TooManyActionMappings, pinCount);
                    }
                }
                else if (service.IsMulti(conf) && conf.Items.Count != pinCount)
                {
                    ec.Add(conf.Location, QCodeErrorId.ActionMultiShouldBeSameWithPinCount, pinCount);
                }

                // Each mapped label must name an entry of an included action file (FILE.SIG).
                foreach (QCodeAioConfigItem item in conf.Items)
                {
                    if (item.HasOutput() && !checkTarget(item.ToString(), files))
                    {
                        ec.Add(item.Location, QCodeErrorId.ActionLabelMustMatchExistedActionFileFormat, item.ToString());
                    }
                }

                // Also true when the config has no items at all.
                if (conf.Items.All(i => !i.HasOutput()))
                {
                    ec.Add(conf.Location, QCodeErrorId.ActionNoConfigItems);
                }
            }
        }

        private bool checkTarget(string actionLabel, IActionFileService files)
        {
            if (!Regex.IsMatch(actionLabel, @"^(?<FILE>\w+)\.(?<SIG>\w+)$")) return false;

            string fileId;
            QCodeActionFile fileContext;
            QCodeActionEntry action;
            return files.TryGetActionEntry(actionLabel, out fileId, out fileContext, out action);
        }

        /// <summary>
        /// Any vdx pin mapping in the action section gives one error, placed at the
        /// earliest-starting signal location.
        /// </summary>
        private void validateVdx(IErrorCollect ec, IServiceProvider provider)
        {
            var service = provider.GetService<IVdxService>();
            if (!service.VdxPins.Any()) return;

            var locs = new List<ITextLocation>();
            foreach (var pin in service.VdxPins)
            {
                locs.AddRange(service.SignalsOnPin(pin).Select(kvp => kvp.Item2));
            }
            var loc = locs.Where(l => l != null).OrderBy(l => l.StartLine).FirstOrDefault();
            if (loc != null)
                ec.Add(loc, QCodeErrorId.VdxPinMapOrder);
        }
    }
}
