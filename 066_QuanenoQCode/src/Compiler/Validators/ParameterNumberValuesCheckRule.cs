/*
 * Requires each operand's NumberValue to be one of the listed values, and adds one
 * INVALID_PARAMETER per operand that is not.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.Validators
{
    class ParameterNumberValuesCheckRule : AbstractParameterCheckRule
    {
        List<int> values = new List<int>();

        public string Message { get; set; } = "";
        public ParameterNumberValuesCheckRule(IEnumerable<int> values)
        {
            this.values.AddRange(values);
        }

        public override IParameterCheckResult Check(params Operand[] parameters)
        {
            var ret = new ParameterCheckResult();
            // Unlike the range rule, operands are not filtered by type, so every operand's
            // NumberValue is tested.
            foreach (var p in parameters)
            {
                if (!values.Contains(p.NumberValue))
                {
                    // The default text lists the allowed values. For example, {0, 1, 2} gives "0 |
                    // 1 | 2". A non-empty Message replaces it.
                    string message = string.Format("{0}", string.Join(" | ", values));
                    if (!string.IsNullOrEmpty(Message))
                    {
                        message = Message;
                    }
                    ret.Add(new CheckErrorItem()
                    {
                        Location = p.Location,
                        ErrorCode = QCodeErrorId.INVALID_PARAMETER
                    }.AddParameter(message));
                }
            }

            return ret;
        }
    }
}
