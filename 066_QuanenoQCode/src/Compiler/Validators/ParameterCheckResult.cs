/*
 * Gathers check errors one at a time or from other results, and later hands them all to an error
 * collector in the order they were added.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// The errors of a parameter check; the check passed when there are none.
    /// </summary>
    class ParameterCheckResult : IParameterCheckResult
    {
        private readonly List<CheckErrorItem> errors = new List<CheckErrorItem>();

        public bool Ok
        {
            get { return this.errors.Count == 0; }
        }

        public IEnumerable<CheckErrorItem> Errors
        {
            get { return this.errors; }
        }

        public void Add(CheckErrorItem error)
        {
            this.errors.Add(error);
        }

        public void Add(IParameterCheckResult result)
        {
            // Copies the other result's current errors; errors added to it later are not seen
            // here.
            this.errors.AddRange(result.Errors);
        }

        public void PopulateTo(IErrorCollect ec)
        {
            foreach (var error in this.errors)
            {
                // Each error's Parameters become an array for this call.
                ec.Add(error.Location, error.ErrorCode, error.Parameters.ToArray());
            }
        }
    }
}
