/*
 * Creates argument-less command steps by reflectively invoking the step type's parameterless
 * constructor, public or non-public, which is looked up on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    internal class NoArgCommandStepCreator : ICommandStepCreator, IArgPattern
    {
        readonly Type _type;
        /// <summary>
        /// Stays null until the first CreateStep call, then holds the constructor for all later
        /// calls.
        /// </summary>
        ConstructorInfo _info;

        public NoArgCommandStepCreator(Type type)
        {
            _type = type;
        }

        #region ICommandStepCreator Members

        public IEnumerable<string> AcceptFormats()
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// The keyword and node are not used; each call builds a new instance of the stored type.
        /// </summary>
        public IQCodeStep CreateStep(Syntax.ReservedWordId keyword, CommandStep node)
        {
            if (_info == null)
            {
                _info = _type.GetConstructor(
                    BindingFlags.Public
                    | BindingFlags.Instance
                    | BindingFlags.NonPublic,
                    null,
                    new Type[0] { },
                    null);
            }
            return (IQCodeStep)_info.Invoke(new object[0] { });
        }

        #endregion


        /// <summary>
        /// Matches only a missing parameter: null returns this creator, and any supplied parameter
        /// returns null.
        /// </summary>
        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            if (parameter == null)
                return this;
            else
                return null;
        }
    }
}
