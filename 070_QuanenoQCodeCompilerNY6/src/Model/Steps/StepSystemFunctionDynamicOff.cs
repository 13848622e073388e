/*
 * Emits the parameterless M_QCI_DynamicOff command. The step collects no information of its own;
 * validate reports E503 unless the program config has any flag of the PLAYM composite set.
 * ForbiddenInPaths lists seven WHEN_LANGUAGE path types in which this step may not appear.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	/// <summary>
	/// スブ処理＞自動演奏停止
	/// </summary>
	class StepSystemFunctionDynamicOff : StepSystemFunction
	{
        public StepSystemFunctionDynamicOff()
        {
        }

        #region override_StepSystemFunction

        /// <summary>
        /// Nothing is collected here, so this step sets no config flags itself.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfigService conf = provider.GetService<IProgramConfigService>();

            // IsAnySet on the composite id passes when at least one flag in the PLAYM group has
            // been set in the program config.
            if (!conf.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.E503, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DynamicOff");
        }

        /// <summary>
        /// A fresh array is built on each read; the seven entries are the language-specific path
        /// types.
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
