/*
 * Defines a step that sets the debounce time. collectInformation records in the debounce service
 * that a debounce time exists, and whether TimeInUs is over 255000. validate rejects values above
 * 1000000, and codegen emits M_Debounce_Set with the value divided by 1000.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// DEBONCETIME Range: 0 ~ 1000ms
    /// </summary>
    class StepSystemFunctionDEBOUNCETIME : StepSystemFunction, IUsageRestrictedStep
    {
        public int TimeInUs;


        public override void collectInformation(IServiceProvider provider)
        {
            var db = provider.GetService<IDebounceService>();
            db.SetDebounceTimeExistFlag();
            // The test is strict: 255000 does not set the over-255 flag, but 255001 does.
            if (TimeInUs > 255000) db.SetDebounceTimeOver255msFlag();
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (TimeInUs>1000000)
            {
                ec.Add(Location, QCodeErrorId.DEBONCETIME_OUT_RANGE);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Integer division truncates, so TimeInUs 1500 becomes 1, and any value under 1000
            // becomes 0.
            return new NyasmCommand("M_Debounce_Set", (TimeInUs/1000).AsExpression());
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.Function, PathType.Invalid }; }
        }
    }
}
