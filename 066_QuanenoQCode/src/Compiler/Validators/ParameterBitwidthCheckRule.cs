/*
 * Checks the sum of all operands' bit widths against Min and Max, where int.MinValue and
 * int.MaxValue mean that bound is unset. At most one INVALID_PARAMETER is produced, spanning from
 * the first operand to the last.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Validators
{
    class ParameterBitwidthCheckRule : AbstractParameterCheckRule
    {
        public ParameterBitwidthCheckRule(int min, int max)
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

        public override IParameterCheckResult Check(params Operand[] parameters)
        {
            var ret = new ParameterCheckResult();
            var total = parameters.Sum(o => o.BitWidth);
            // With both bounds set, an out-of-range total gets a single two-sided message and
            // returns early. For example, Min 8, Max 16 and a total of 24 give "8 ~ 16-bits
            // variable".
            if (Min != int.MinValue && Max != int.MaxValue)
            {
                if (total < Min || total > Max)
                {
                    // Equal bounds require an exact width, so the message names a single value,
                    // e.g. "8-bits variable".
                    if (Min == Max)
                    {
                        ret.Add(new CheckErrorItem()
                        {
                            Location = TextLocationUtil.Merge(parameters.First().Location, parameters.Last().Location),
                            ErrorCode = QCodeErrorId.INVALID_PARAMETER
                        }.AddParameter(string.Format("{0}-bits variable", Min)));
                    }
                    else
                    {
                        ret.Add(new CheckErrorItem()
                        {
                            Location = TextLocationUtil.Merge(parameters.First().Location, parameters.Last().Location),
                            ErrorCode = QCodeErrorId.INVALID_PARAMETER
                        }.AddParameter(string.Format("{0} ~ {1}-bits variable", Min, Max)));
                    }

                    return ret;
                }
            }

            // Reached when a bound is unset or the total is in range. With both bounds set and the
            // total in range, neither branch fires. With only Min 8 set, a total of 4 gives "min
            // 8-bits variable".
            if (Min != int.MinValue && total < Min)
            {
                ret.Add(new CheckErrorItem()
                {
                    Location = TextLocationUtil.Merge(parameters.First().Location, parameters.Last().Location),
                    ErrorCode = QCodeErrorId.INVALID_PARAMETER
                }.AddParameter(string.Format("min {0}-bits variable", Min)));
            }
            else if (Max != int.MaxValue && total > Max)
            {
                ret.Add(new CheckErrorItem()
                {
                    Location =TextLocationUtil.Merge(parameters.First().Location, parameters.Last().Location),
                    ErrorCode = QCodeErrorId.INVALID_PARAMETER
                }.AddParameter(string.Format("max {0}-bits variable", Max)));
            }
            return ret;
        }
    }
}
