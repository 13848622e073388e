using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    ///     Compiler step for system function mixer
    /// </summary>
    class StepSystemFunctionMix : StepSystemFunction
    {
        /// <summary>
        /// Maps a firmware mixer selector to the exact CH0..CH3 tuple it accepts. For example, {2,
        /// 0, 1, 1} maps to selector 1.
        /// </summary>
        private static Dictionary<int, int[]> supportedSettings;

        /// <summary>
        ///     User settings
        /// </summary>
        /// <remarks>
        ///    Represents the percent of dry sound
        /// </remarks>
        public int CH0 { get; set; }

        /// <summary>
        ///     User settings
        /// </summary>
        /// <remarks>
        ///    Represents the percent of wet sound
        /// </remarks>
        public int CH1 { get; set; }

        /// <summary>
        ///     User settings
        /// </summary>
        /// <remarks>
        ///    Represents the percent of dry sound
        /// </remarks>
        public int CH2 { get; set; }

        /// <summary>
        ///     User settings
        /// </summary>
        /// <remarks>
        ///    Represents the percent of wet sound
        /// </remarks>
        public int CH3 { get; set; }

        /// <summary>
        ///     Information collection
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
            var cfgService = provider.GetService<IProgramConfigService>();
            cfgService.Set(ConfigId.MIXCTRL);
        }

        /// <summary>
        ///     Validation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void validate(IServiceProvider provider)
        {
            IErrorCollect msg = provider.GetService<IErrorCollect>();
            var optionSrv = provider.GetService<IOptionService>();

            // The mixer command is reported as an error unless the options are NY5-compatible.
            if (!optionSrv.NY5Compatible)
            {
                msg.Add(Location, QCodeErrorId.CS0239);
            }

            int[] userSetting = new int[] { CH0, CH1, CH2, CH3 };

            // All four channel values must match one table entry exactly and in order. There is no
            // nearest-match fallback.
            if (!supportedSettings.Any(o=>o.Value.SequenceEqual(userSetting)))
            {
                msg.Add(Location, QCodeErrorId.CS0234);
            }
        }

        /// <summary>
        ///     Code generation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            int[] userSetting = new int[] { CH0, CH1, CH2, CH3 };
            // First throws if no entry matches, so this relies on validate having rejected
            // unsupported tuples.
            var setting = supportedSettings.First(o => o.Value.SequenceEqual(userSetting));

            return new NyasmCommand("M_QCI_SetMixer", CodegenHelper.AsExpression(setting.Key));
        }

        static StepSystemFunctionMix()
        {
            // Eight fixed combinations are supported. Every value lies between 0 and 4.
            supportedSettings = new Dictionary<int, int[]>();
        
            supportedSettings.Add(3, new[] { 2, 0, 2, 0 });
            supportedSettings.Add(1, new[] { 2, 0, 1, 1 });
            supportedSettings.Add(2, new[] { 1, 1, 2, 0 });
            supportedSettings.Add(0, new[] { 1, 1, 1, 1 });
            supportedSettings.Add(9, new[] { 4, 0, 0, 0 });
            supportedSettings.Add(8, new[] { 2, 2, 0, 0 });
            supportedSettings.Add(14, new[] { 0, 0, 4, 0 });
            supportedSettings.Add(12, new[] { 0, 0, 2, 2 });
        }
    }
}
