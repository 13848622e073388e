using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Lowers the melody tempo by one step (SysMetro--).
    /// </summary>
    class StepSystemFunctionTempoDec : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (!provider.GetService<IProgramConfig>().IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }
        }

        /// <summary>
        /// One tempo step: the tempo macro with a change of 1.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(FirmwareApi.TempoDown, new NyasmNumberExpression(1, 16, 4));
        }

        /// <summary>
        /// Same forbidden paths as the other tempo steps.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.EventAnpCtl,
                    PathType.EventAnpSeq,
                    PathType.EventAnpVibSeq,
                    PathType.EventAnpInt,
                    PathType.EventAnp,
                    PathType.EventAnpTimer
                };
            }
        }
    }
}
