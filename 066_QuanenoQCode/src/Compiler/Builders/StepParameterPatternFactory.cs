using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Argument patterns of the command keywords. The table is empty here: each compiler derives
    /// its own factory, registers the patterns of its chip's commands and makes its own error step.
    /// With no pattern for a keyword, the command is left to the next step handler.
    /// </summary>
    internal class StepParameterPatternFactory : IStepParameterPatternFactory
    {
        private readonly Dictionary<ReservedWordId, IArgPattern> patterns = new Dictionary<ReservedWordId, IArgPattern>();

        /// <summary>
        /// Gives the pattern of a keyword; a later registration of the same keyword replaces the
        /// earlier one.
        /// </summary>
        protected void Register(ReservedWordId keyword, IArgPattern pattern)
        {
            patterns[keyword] = pattern;
        }

        public IArgPattern Create(ReservedWordId keyword)
        {
            IArgPattern pattern;
            return patterns.TryGetValue(keyword, out pattern) ? pattern : null;
        }

        /// <summary>
        /// Null here, which leaves the command to the next step handler; compilers give their
        /// syntax error step with the accepted formats.
        /// </summary>
        public virtual IQCodeStep CreateErrorStep(ReservedWordToken reservedWord, CommandStep cmd, IEnumerable<string> acceptFormats)
        {
            return null;
        }

        /// <summary>
        /// A command whose creator reads the arguments itself; written without arguments it makes
        /// no step, so the error step lists the formats.
        /// </summary>
        protected class CreatorPattern : IArgPattern
        {
            private readonly ICommandStepCreator creator;
            private readonly string[] formats;

            public CreatorPattern(ICommandStepCreator creator, params string[] formats)
            {
                this.creator = creator;
                this.formats = formats;
            }

            public IEnumerable<string> AcceptFormats()
            {
                return formats;
            }

            public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
            {
                return parameter == null ? null : creator;
            }
        }
    }
}
