/*
 * Runs a fixed list of seven conversion validation rules against the target mask ROM given to the
 * constructor. Validate calls each rule in list order with the same message collector and
 * provider. Rules report through the collector, and nothing is returned.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.QcConverter.Validators;
using Quaneno.QCode.Compiler.QcConverter;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class NY5ToNX1ConvertValidator
    {
        IMaskRom targetBody;
        IEnumerable<IQcConvertValidateRule> rules;
        public NY5ToNX1ConvertValidator(IMaskRom targetBody)
        {
            this.targetBody = targetBody;
            // The order of this list is the execution order, and every rule runs because the loop
            // never exits early.
            this.rules = new List<IQcConvertValidateRule>(new IQcConvertValidateRule[]
            {
                new OptionValidateRule(),
                new OutputStateValidateRule(),
                new NotSupportedValidateRule(),
                new SymbolValidateRule(),
                new QioValidateRule(),
                new WavemarkValidateRule(),
                new PlayVWithSpeedValidateRule()
            });
        }

        public void Validate(IQcConvertMessageCollector ec, IServiceProvider provider)
        {
            foreach(var rule in rules)
            {
                rule.Validate(ec, targetBody, provider);
            }
        }
    }
}
