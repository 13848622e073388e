/*
 * Catch-all command creator that produces a StepUnknown named after the command's first keyword
 * token. It declares no argument formats and hands itself out only for a command with no
 * parameter.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Interfaces;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class StepUnknownCreator : ICommandStepCreator, IArgPattern
    {
        #region ICommandStepCreator メンバ

        public IEnumerable<string> AcceptFormats()
        {
            // An empty list: this creator describes no accepted argument pattern.
            return Enumerable.Empty<string>();
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            // The first child implementing IKeywordToken supplies the name; without one, null is
            // returned.
            var identifier = node.Children.OfType<IKeywordToken>().FirstOrDefault();
            if (identifier == null) { return null; }
            return new StepUnknown() { Name = identifier.Name };
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            // A null parameter returns this creator; any parameter, even one with no expressions,
            // returns null.
            if (parameter == null) { return this; }
            return null;
        }

        #endregion
    }
}
