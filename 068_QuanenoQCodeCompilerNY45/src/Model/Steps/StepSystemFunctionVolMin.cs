/*
 * Sets the volume to minimum. collectInformation marks HasVol for any chip. validate allows the
 * F_82NS family or the i_822NS_72NLS series and, on that series, requires the volume control
 * option to be on. codegen emits M_QCI_DatToVol with argument 0 on that series and Vol_Min
 * elsewhere, where the maximum step passes 2.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionVolMin : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig pconfig = provider.GetService<IProgramConfig>();
            // Marked before and regardless of validation, so an invalid chip still records volume
            // use.
            pconfig.HasVol = true;
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService opt = provider.GetService<IOptionService>();
            // An error is raised only when the chip is in neither the family nor the series, and
            // returning here skips the option check.
            if (opt.Body.Family != ChipFamily.F_82NS && opt.Body.Series != ChipSeries.i_822NS_72NLS)
            {
                ec.Add(this.Location, QCodeErrorId.ERROR_ONLY_FOR_NS_822NSView);
                return;
            }
            if (opt.Body.Series == ChipSeries.i_822NS_72NLS)
            {
                // Any option value other than SwitchOn adds a conflict naming the volume control
                // option.
                if (!OptionSwitch.SwitchOn.Equals(opt.GetValue(OptionId.S822NS_View_VolumeControl)))
                {
                    ec.Add(this.Location, QCodeErrorId.ERROR_OPTION_SETTING_CONFLICT, OptionId.S822NS_View_VolumeControl.QcText());
                }
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            // Series membership alone picks the command form; F_82NS chips outside the series get
            // the plain Vol_Min.
            if ( opt.Body.Series == ChipSeries.i_822NS_72NLS)
            {
                return new NyasmCommand("M_QCI_DatToVol", 0.AsExpression());
            }
            else
            {
                return new NyasmCommand("Vol_Min");
            }
        }
        /// <summary>
        /// Interrupt and IQ are the path types listed as forbidden, rebuilt on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[] { PathType.Interrupt, PathType.IQ };
            }
        }
    }
}
