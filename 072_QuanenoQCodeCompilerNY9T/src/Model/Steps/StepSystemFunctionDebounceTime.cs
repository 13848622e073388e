/*
 * Sets the debounce time. codegen emits DEBOUNCE_Time with Time divided by 1000.
 * collectInformation records the DEBOUNCE_TIME flag and raises the shared debounce service's unit
 * to the largest value seen across steps.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using NY9TOptionId = Quaneno.QCode.Compiler.OptionId;
using NY9TErrorId = Quaneno.QCode.Compiler.QCodeErrorId;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionDebounceTime: StepSystemFunction
    {
        public int Time;

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Integer division truncates, but validate demands a multiple of 4000, so a valid Time
            // converts exactly.
            return new NyasmCommand("DEBOUNCE_Time", CodegenHelper.AsExpression(Time/1000));
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().Set(ConfigId.DEBOUNCE_TIME);

            //Update to highest DebounceUnit
            var service = provider.GetService<IDebounceService>();
            // Example: Time = 12000 gives 12000/1000/4 = 3, and the service keeps 3 unless it
            // already holds a larger unit.
            var debunit = Time/1000/4;
            if (debunit > service.DebounceUnit)
                service.DebounceUnit = debunit;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The NORMAL_MODE option alone makes this step unsupported, independent of the value
            // checks below.
            if (provider.GetService<IOptionService>().IsOptionSet(NY9TOptionId.NORMAL_MODE))
                ec.Add(Location, NY9TErrorId.UNSUPPORTED);
            
            // The upper bound is tested first, and only values within it are tested for
            // divisibility. So 6000 reports NOT_MULTIPLE_OF_MS, while 1004000 reports only
            // INVALID_PARAMETER_VALUE.
            if (Time > 1000000)
                ec.Add(Location, QCodeErrorId.INVALID_PARAMETER_VALUE);
            else if (Time%4000 != 0)
                ec.Add(Location, NY9TErrorId.NOT_MULTIPLE_OF_MS);
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.AFTER_RELEASE, PathType.BEFORE_PRESS, PathType.BEFORE_RELEASE, PathType.HOLD, PathType.RELEASE }; }
        }
    }
}
