/*
 * Exposes one program's action (Aio) settings to code generation. Frame rate and compression read
 * the program's Aio section first and fall back to the program-wide options. Pins, configs and the
 * single or multi checks pass straight through to the section, and a table kept in this instance
 * records result file names by config label.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

// VALRATRA
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    class ActionService : IActionService
    {
        private Model.QCodeProgram prog;

        /// <summary>
        /// Keys are lower-cased config labels, so "Main" and "MAIN" share one entry. The table
        /// belongs to this instance only, so GetResultFile must be called on the same instance that
        /// SetResultFile filled.
        /// </summary>
        Dictionary<string, string> resultFiles = new Dictionary<string, string>();

        public ActionService(Model.QCodeProgram prog)
        {
            this.prog = prog;
        }

		/// <summary>
		/// アクションフレーム率。
		/// </summary>
        public int FrameRate
        {
            get
            {
                QCodeAioOption option;
                // An ActionFrameRate option in the Aio section wins over the program's own
                // ActionFrameRate.
                if (this.prog.AioSection.Options.TryGetValue(OptionId.ActionFrameRate, out option))
                {
                    return (int)option.Value;
                }  
                return this.prog.Option.ActionFrameRate;
            }
        }

        public bool Compression
        {
			get { 
				QCodeAioOption option;
                if(this.prog.AioSection.Options.TryGetValue(OptionId.ActionCompression, out option)) 
                {
                    // Compression is on only when the value equals OptionSwitch.active, and any
                    // other value means off. The section's ActionCompression option takes
                    // precedence over the program-wide Compression option.
                    return Quaneno.Core.OptionSwitch.active.Equals(option.Value);
                }
                return Quaneno.Core.OptionSwitch.active.Equals(this.prog.Option.GetValue(OptionId.Compression));
			}
        }

        public IEnumerable<PinModel> Pins
        {
            get
            {
                return this.prog.AioSection.Pins;
            }
        }

        public IEnumerable<QCodeAioConfig> Configs
        {
            get
            {
                return this.prog.AioSection.Configs;
            }
        }

        /// <summary>
        /// A label never passed to SetResultFile throws KeyNotFoundException, and a null label
        /// throws at ToLower before the lookup.
        /// </summary>
        public string GetResultFile(string configLabel)
        {
            return resultFiles[configLabel.ToLower()];
        }

        public void SetResultFile(string configLabel, string fileName)
        {
            resultFiles[configLabel.ToLower()] = fileName;
        }

        public bool IsSingle(QCodeAioConfig config)
        {
            return this.prog.AioSection.IsSingle(config);
        }

        public bool IsMulti(QCodeAioConfig config)
        {
            return this.prog.AioSection.IsMulti(config);
        }
    }
}
