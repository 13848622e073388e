/*
 * Checks each NUMBER operand on its own against Min and Max and ignores operands of other types.
 * Each offending operand gets its own INVALID_PARAMETER at its own location. As in the bit-width
 * rule, int.MinValue and int.MaxValue mean that bound is unset, and a non-empty Message replaces
 * the generated text.
 */
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// 数値範囲のチェックを行います。
    /// </summary>
    class ParameterNumberRangeCheckRule : AbstractParameterCheckRule
    {
        public ParameterNumberRangeCheckRule(int min, int max)
        {
            this.Min = min;
            this.Max = max;
        }

        public int Max
        {
            get;
            set;
        }
        public int Min
        {
            get;
            set;
        }
        public string Message { get; set; }

        public override IParameterCheckResult Check(params Operand[] parameters)
        {
            var ret = new ParameterCheckResult();
            foreach (var p in parameters.Where(o => o.Type == SymbolType.NUMBER))
            {
                // With both bounds set, an out-of-range value gets one two-sided message. For
                // example, Min 0, Max 127 and the value 200 give "0 ~ 127", and Min equal to Max,
                // both 4, gives "4".
                if (Min != int.MinValue && Max != int.MaxValue)
                {
                    if (p.NumberValue < Min || p.NumberValue > Max)
                    {
                        string message = string.Format("{0} ~ {1}", Min,Max);
                        if (Min == Max)
                        {
                            message = string.Format("{0}",Min);
                        }
                        if (!string.IsNullOrEmpty(Message))
                        {
                            message = Message;
                        }
                        ret.Add(new CheckErrorItem()
                        {
                            Location = p.Location,
                            ErrorCode = QCodeErrorId.INVALID_PARAMETER
                        }.AddParameter(message));
                        // Skipping to the next operand keeps the one-sided checks below from
                        // adding a second error for the same value.
                        continue;
                    }
                }
                // Reached only when a bound is unset or the value is in range. If both bounds are
                // set and the value is in range, neither branch adds an error.
                if (Min != int.MinValue && p.NumberValue < Min)
                {
                    ret.Add(new CheckErrorItem()
                    {
                        Location = p.Location,
                        ErrorCode = QCodeErrorId.INVALID_PARAMETER
                    }.AddParameter(string.IsNullOrEmpty(Message)?string.Format("min {0}", Min) : Message));
                }
                else if (Max != int.MaxValue && p.NumberValue > Max)
                {
                    ret.Add(new CheckErrorItem()
                    {
                        Location = p.Location,
                        ErrorCode = QCodeErrorId.INVALID_PARAMETER
                    }.AddParameter(string.IsNullOrEmpty(Message) ? string.Format("max {0}", Max) : Message));
                }
            }
            return ret;
        }
    }
}
