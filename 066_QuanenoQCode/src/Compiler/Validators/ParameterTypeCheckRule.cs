using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// Every operand must be of one of the given symbol types; each one that is not gets its own
    /// error listing the allowed types.
    /// </summary>
    class ParameterTypeCheckRule : AbstractParameterCheckRule
    {
        private readonly List<SymbolType> types = new List<SymbolType>();

        public ParameterTypeCheckRule(IEnumerable<SymbolType> types)
        {
            this.types.AddRange(types);
        }

        public override IParameterCheckResult Check(params Operand[] parameters)
        {
            var ret = new ParameterCheckResult();
            foreach (var p in parameters.Where(o => !this.types.Contains(o.Type)))
            {
                ret.Add(new CheckErrorItem()
                {
                    Location = p.Location,
                    ErrorCode = QCodeErrorId.INVALID_PARAMETER
                }.AddParameter(this.ToString()));
            }
            return ret;
        }

        /// <summary>
        /// The allowed types as a script reads them, e.g. "register | number"; an OR rule joins
        /// its alternatives with this text.
        /// </summary>
        public override string ToString()
        {
            return string.Join(" | ", this.types.Select(o => o.QcText()));
        }
    }
}
