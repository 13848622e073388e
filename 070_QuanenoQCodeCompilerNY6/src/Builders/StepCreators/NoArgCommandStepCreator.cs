/*
 * Creates steps for commands that take no arguments by calling a parameterless constructor of the
 * given type through reflection. The constructor is looked up on first use and cached, and this
 * creator matches only when no parameter is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators
{
    class NoArgCommandStepCreator : ICommandStepCreator,IArgPattern
    {
        private readonly Type _type;
        /// <summary>
        /// Stays null until the first CreateStep call fills it.
        /// </summary>
        private ConstructorInfo _info;

        public NoArgCommandStepCreator(Type type)
        {
            _type = type;
        }

        public IEnumerable<string> AcceptFormats()
        {
            return Enumerable.Empty<string>();
        }

        public IQCodeStep CreateStep(ReservedWordId keyword,CommandStep node)
        {
            if (_info==null)
            {
                // Public and non-public instance constructors both qualify.
                _info = _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], null);
            }
            return (IQCodeStep)_info.Invoke(new object[0]);

        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            // A command with no parameter matches this creator, and any parameter gives null.
            if (parameter == null)
            {
                return this;
            }

            return null;
        }
    }
}
