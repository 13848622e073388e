using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// Base of the parameter check rules. Rules are chained through Next and Prev, and a chain
    /// passes when each of its rules passes in turn.
    /// </summary>
    abstract class AbstractParameterCheckRule : IParameterCheckRule
    {
        public IParameterCheckRule Next { get; set; }

        public IParameterCheckRule Prev { get; set; }

        public abstract IParameterCheckResult Check(params Operand[] parameters);

        public IParameterCheckResult Check(IEnumerable<Operand> parameters)
        {
            return this.Check(parameters.ToArray());
        }
    }
}
