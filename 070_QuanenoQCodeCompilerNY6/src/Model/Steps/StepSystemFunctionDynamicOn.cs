/*
 * Emits the parameterless M_QCI_DynamicOn command. The step collects nothing, and validate reports
 * E503 when no flag of the PLAYM composite config is set. ForbiddenInPaths names seven
 * WHEN_LANGUAGE path types where the step is not allowed.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	/// <summary>
	/// スブ処理＞自動演奏開始
	/// </summary>
	class StepSystemFunctionDynamicOn : StepSystemFunction
	{
        public StepSystemFunctionDynamicOn()
        {
        }

        #region IStep

        /// <summary>
        /// Nothing is collected, so this step leaves the program config untouched.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfigService conf = provider.GetService<IProgramConfigService>();

            // The check relies on flags that collectInformation calls elsewhere in the program
            // have put into the PLAYM group.
            if (!conf.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.E503, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DynamicOn");
        }

        /// <summary>
        /// A new array is returned on each read, listing the seven language path types.
        /// </summary>
        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenInPaths
        {
            get
            {
                return new Quaneno.QCode.Compiler.PathType[]{
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_ENGLISH,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_FRENCH,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_GERMAN,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_ITALIAN,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_JAPANESE,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_KOREAN,
                    Quaneno.QCode.Compiler.PathType.WHEN_LANGUAGE_SPANISH
                };
            }
        }
        #endregion
    }
}
