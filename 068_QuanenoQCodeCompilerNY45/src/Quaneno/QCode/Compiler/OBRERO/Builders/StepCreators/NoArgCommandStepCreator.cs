/*
 * Creates command steps that take no argument. GetCreator accepts only a null parameter, and
 * CreateStep builds an instance of the given type through its parameterless constructor, public or
 * non-public, which is looked up once and then reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class NoArgCommandStepCreator : ICommandStepCreator, IArgPattern
    {
        readonly Type _type;
        /// <summary>
        /// Filled on the first CreateStep call and reused after that.
        /// </summary>
        ConstructorInfo _info;
        public NoArgCommandStepCreator(Type type)
        {
            _type = type;
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            // A non-null parameter yields null, so this creator only matches commands written
            // without arguments.
            return parameter==null ? this : null;
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            if (_info == null) _info = _type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[0], null);
            return (Step)_info.Invoke(new object[0]);
        }

        public IEnumerable<string> AcceptFormats()
        {
            // No argument formats are listed, since the command takes none.
            return Enumerable.Empty<string>();
        }
    }
}
