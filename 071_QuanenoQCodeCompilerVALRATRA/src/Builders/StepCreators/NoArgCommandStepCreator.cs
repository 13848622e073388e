/*
 * Creates a step for an argument-free command by calling the given type's parameterless instance
 * constructor, public or not, through reflection. The constructor is looked up on the first
 * CreateStep call and reused after that.
 */
using System;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class NoArgCommandStepCreator : ICommandStepCreator, IArgPattern
    {
        private readonly Type _type;
        private ConstructorInfo _info;

        public NoArgCommandStepCreator(Type type)
        {
            this._type = type;
        }
        
        public IEnumerable<string> AcceptFormats()
        {
            return Enumerable.Empty<string>();
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            if (_info == null)
            {
                _info = _type.GetConstructor(
                    BindingFlags.Public |
                    BindingFlags.NonPublic |
                    BindingFlags.Instance,
                    null,
                    new Type[0],
                    null);
            }
            // Each call returns a new instance; keyword and node are not used.
            return (IQCodeStep)_info.Invoke(new object[0]);
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            // This creator matches only when there is no parameter; any non-null parameter yields
            // null.
            if (parameter == null)
            {
                return this;
            }
            return null;
        }

    }
}
