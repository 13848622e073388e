/*
 * Warns at each play-voice step that asks for a playback speed. A model walker passes every
 * StepSystemFunctionPlayV step to a handler, which tests the speed field of four forms. The raw
 * and R2 forms warn on a nonzero Speed or PlaySpeed, and the R1 and R3 forms warn on a non-null
 * speed operand. Any other PlayV subclass passes without a message.
 */
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using System;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.QcConverter.Validators
{
    class PlayVWithSpeedValidateRule : IQcConvertValidateRule
    {
        public void Validate(IQcConvertMessageCollector ec, Quaneno.Core.IMaskRom targetBody, System.IServiceProvider provider)
        {
            var walker = new MyWalker();
            walker.Handler = o =>
            {
                // The type tests run in order, so if one form derives from another, only the first
                // matching branch runs.
                if (o is StepSystemFunctionPlayVRaw)
                {
                    var v = o as StepSystemFunctionPlayVRaw;
                    // A Speed of zero counts as no speed.
                    if (v.Speed != 0)
                    {
                        ec.Add(v.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.PlayVWithSpeedNotSupported);
                    }
                }
                else if (o is StepSystemFunctionPlayVR1)
                {
                    var v = o as StepSystemFunctionPlayVR1;
                    // Either operand counts on its own, so a speed given through only one operand
                    // still triggers the warning.
                    if (v.PlaySpeedOp1 != null || v.PlaySpeedOp2 != null)
                    {
                        ec.Add(v.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.PlayVWithSpeedNotSupported);
                    }
                }
                else if (o is StepSystemFunctionPlayVR2)
                {
                    var v = o as StepSystemFunctionPlayVR2;
                    if (v.PlaySpeed != 0)
                    {
                        ec.Add(v.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.PlayVWithSpeedNotSupported);
                    }
                }
                else if (o is StepSystemFunctionPlayVR3)
                {
                    var v = o as StepSystemFunctionPlayVR3;
                    if (v.PlaySpeedOp1 != null || v.PlaySpeedOp2 != null)
                    {
                        ec.Add(v.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.PlayVWithSpeedNotSupported);
                    }
                }
            };
            provider.GetService<QCodeProgramOld>().Accept(walker);
        }

        class MyWalker : NY45ModelWalker
        {
            /// <summary>
            /// Handler must be set before Accept, because VisitStep calls it without a null check.
            /// </summary>
            public Action<StepSystemFunctionPlayV> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                // Steps that are not PlayV give null here and are ignored.
                var s = (step as StepSystemFunctionPlayV);
                if (s != null)
                {
                    Handler(s);
                }
            }
        }
    }
}
