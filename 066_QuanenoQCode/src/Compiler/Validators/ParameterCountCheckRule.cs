/*
 * Compares the operand count with the configured count and reports at most one INVALID_PARAMETER.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// パラメータ数をカウントします。
    /// パラメータ数が指定の数でなければエラーを返します。
    /// </summary>
    class ParameterCountCheckRule : AbstractParameterCheckRule
    {
        private int count = -1;

        /// <summary>
        /// 初期化します。
        /// </summary>
        public ParameterCountCheckRule(int count)
        {
            this.count = count;
        }

        /// <summary>
        /// パラメータをチェックします。
        /// </summary>
        public override IParameterCheckResult Check(params Operand[] parameters)
        {
            var ret = new ParameterCheckResult();

            // Example: a count of 2 with three operands gives "2 operand(s)", located from the
            // first operand to the third.
            if (parameters.Length != count)
            {
                var item = new CheckErrorItem()
                {
                    ErrorCode = QCodeErrorId.INVALID_PARAMETER
                };
                // With zero operands there is nothing to span, so the error has no location.
                if (parameters.Length > 0)
                {
                    item.Location = TextLocationUtil.Merge(parameters.First().Location, parameters.Last().Location);
                }
                ret.Add(item.AddParameter(string.Format("{0} operand(s)", count)));
            }
            return ret;
        }
    }
}
