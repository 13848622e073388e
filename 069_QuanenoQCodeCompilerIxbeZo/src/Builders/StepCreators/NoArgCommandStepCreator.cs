/*
 * Builds a command step by calling a type's parameterless constructor, which is found by
 * reflection and cached, and accepts only commands that carry no parameter.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.StepCreators
{
    class NoArgCommandStepCreator : ICommandStepCreator, IArgPattern
    {
        readonly Type _type;
        /// <summary>
        /// Stays null until the first CreateStep call fills it, so later calls skip the reflection
        /// lookup.
        /// </summary>
        System.Reflection.ConstructorInfo _info;
        public NoArgCommandStepCreator(Type type)
        {
            _type = type;
        }
        public IEnumerable<string> AcceptFormats()
        {
            return Enumerable.Empty<string>();
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // The lookup also matches non-public constructors, so step types may keep their
            // constructor hidden.
            if (_info == null)
                _info = _type.GetConstructor(
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Type[0], null);
            return (IQCodeStep)_info.Invoke(new object[0]);
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            // Only a missing parameter matches this creator; any supplied parameter yields null.
            if (parameter == null)
                return this;
            return null;
        }
    }
}
