using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class ActionService : IActionService
    {
        private QCodeProgram prog;
        /// <summary>
        /// These are per instance. Because the provider builds a new ActionService on each request,
        /// SetResultFile and GetResultFile must be called on the same instance.
        /// </summary>
        private Dictionary<string, string> resultFiles = new Dictionary<string, string>();

        public ActionService(QCodeProgram prog) { this.prog = prog; }

        /// <summary>
        /// An option in the AIO section overrides the program-wide frame rate.
        /// </summary>
        public int FrameRate
        {
            get
            {
                Quaneno.QCode.Compiler.Model.QCodeAioOption option;
                if (prog.AioSection.Options.TryGetValue(OptionId.ACTION_FRAMERATE, out option))
                {
                    // Unboxing requires Value to be a boxed int. Any other numeric type throws
                    // InvalidCastException.
                    return (int)option.Value;
                }
                else
                {
                    return prog.Option.ActionFrameRate_;
                }                
            }
        }

        public bool Compression
        {
            get
            {
                Quaneno.QCode.Compiler.Model.QCodeAioOption option;
                if (prog.AioSection.Options.TryGetValue(OptionId.ACTION_COMPRESSION, out option))
                {
                    // This is false for a null value and for anything other than On.
                    return OptionSwitch.On.Equals(option.Value);
                }
                else
                {
                    return OptionSwitch.On.Equals(prog.Option.GetValue(OptionId.ACTION_COMPRESSION));
                }
            }
        }

        /// <summary>
        /// An option counts as set when the action IO section or the option section gives it.
        /// </summary>
        public bool IsOptionSet(OptionId id)
        {
            return prog.AioSection.Options.ContainsKey(id) || prog.Option.IsOptionSet(id);
        }

        /// <summary>
        /// The action IO section's statement wins over the option section's, as for the values.
        /// </summary>
        public ITextLocation GetLocation(OptionId id)
        {
            Quaneno.QCode.Compiler.Model.QCodeAioOption option;
            if (prog.AioSection.Options.TryGetValue(id, out option))
            {
                return option.Location;
            }
            return prog.Option.GetOptionLocation(id);
        }

        public ITextLocation GetFrameRateLocation()
        {
            return GetLocation(OptionId.ACTION_FRAMERATE);
        }

        public ITextLocation GetCompressionLocation()
        {
            return GetLocation(OptionId.ACTION_COMPRESSION);
        }

        public IEnumerable<Quaneno.QCode.Compiler.Model.PinModel> Pins
        {
            get
            {
                return prog.AioSection.Pins;
            }
        }

        public IEnumerable<Quaneno.QCode.Compiler.Model.QCodeAioConfig> Configs
        {
            get
            {
                return prog.AioSection.Configs;
            }
        }

        public string GetResultFile(string configLabel)
        {
            // Lookup ignores the case of the label. A label that was never set throws
            // KeyNotFoundException.
            return resultFiles[configLabel.ToLower()];
        }

        public void SetResultFile(string configLabel, string fileName)
        {
            resultFiles[configLabel.ToLower()] = fileName;
        }

        public bool IsSingle(Quaneno.QCode.Compiler.Model.QCodeAioConfig config)
        {
            return prog.AioSection.IsSingle(config);
        }

        public bool IsMulti(Quaneno.QCode.Compiler.Model.QCodeAioConfig config)
        {
            return prog.AioSection.IsMulti(config);
        }
    }
}
