using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    /// <summary>
    /// Checks the action I/O section: its pins must exist on the body, appear once and be at least
    /// two; each config line must name a signal of a VIO file, and a multi config may not have
    /// more lines than pins.
    /// </summary>
    internal class ActionValidator : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            var provider = prog.Context.ServiceProvider;
            var actions = provider.GetService<IActionService>();
            var pins = prog.AioSection.Pins;

            // A single pin is an error, reported at that pin; an empty list is allowed.
            if (pins.Count == 1)
            {
                ec.Add(pins.First().Location, QCodeErrorId.MiconActionPinsLengthError);
            }

            var body = prog.Body as IMicronMaskRom;
            if (body != null)
            {
                foreach (var pin in pins.Where(p => !body.Pins.Any(bodyPin => bodyPin.Port == p.Name.Port && bodyPin.Feet == p.Name.Feet)))
                {
                    ec.Add(pin.Location, QCodeErrorId.PinNameNotExist, pin.Name.ToString());
                }
            }

            // Every occurrence of a repeated pin gets its own error, not only the second one.
            foreach (var dup in pins.GroupBy(p => p.Name).Where(g => g.Count() > 1).SelectMany(g => g))
            {
                ec.Add(dup.Location, QCodeErrorId.PinIsSetMoreOneInActionIOError, dup.Name.ToString());
            }

            var files = provider.GetService<IVioFileService>();
            foreach (var config in actions.Configs)
            {
                if (actions.IsMulti(config) && config.Items.Count > pins.Count)
                {
                    ec.Add(config.Location, QCodeErrorId.ActionIOItemError, pins.Count);
                }

                foreach (var item in config.Items.Where(i => i.HasOutput()))
                {
                    if (!checkTarget(item.ToString(), files))
                    {
                        ec.Add(item.Location, QCodeErrorId.MissingActionFileError, item.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// A label must be "File.Signal"; the file is matched by name and the signal by label or
        /// name, all in any case.
        /// </summary>
        private bool checkTarget(string actionLabel, IVioFileService files)
        {
            var m = Regex.Match(actionLabel, @"^(?<FILE>\w+)\.(?<SIG>\w+)$");
            if (!m.Success)
            {
                return false;
            }

            var t = files.AllVioFiles.FirstOrDefault(kvp => string.Compare(m.Groups["FILE"].Value, kvp.Item1, true) == 0);
            if (t == null)
            {
                return false;
            }

            var sig = m.Groups["SIG"].Value;
            return t.Item2.Labels.Any(l => string.Compare(sig, l.Label, true) == 0 || string.Compare(sig, l.Name, true) == 0);
        }
    }
}
