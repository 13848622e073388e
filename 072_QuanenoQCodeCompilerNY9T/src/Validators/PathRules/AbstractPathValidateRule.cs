/*
 * Checks each declared path (subroutine, sentence, macro, background path or ordinary path)
 * against one rule per class. ValidatePath picks the typed hook, and each rule overrides only the
 * hooks for the kinds it checks. Every rule reports problems into the shared error collector and
 * keeps no state between calls, so one instance can be reused across paths. Rules that read
 * compiler options get them through the service provider at call time.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Validators.PathRules
{
    abstract class AbstractPathValidateRule : IPathValidateRule
    {
        /// <summary>
        /// Only the first matching type test runs, so an object that passes more than one test is
        /// handled as the earliest kind in this chain. A path of none of these types is silently
        /// ignored.
        /// </summary>
        public void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            if(path is QCodeSubroutine)
            {
                validateSubroutine(path as QCodeSubroutine, ec, provider);
            }
            else if(path is QCodeSentence)
            {
                validateSentence(path as QCodeSentence, ec, provider);
            }
            else if(path is QCodeMacro)
            {
                validateMacro(path as QCodeMacro, ec, provider);
            }
            else if(path is NY9TQCodeBgPath)
            {
                validateBgPath(path as NY9TQCodeBgPath, ec, provider);
            }
            else if(path is NY9TQCodePath)
            {
                validatePath(path as NY9TQCodePath, ec, provider);
            }
        }

        /// <summary>
        /// The default hooks do nothing, so a kind that a rule does not override passes that rule
        /// without errors.
        /// </summary>
        protected virtual void validatePath(NY9TQCodePath nY9TQCodePath, IErrorCollect ec, IServiceProvider provider)
        {
            
        }

        protected virtual void validateBgPath(NY9TQCodeBgPath nY9TQCodeBgPath, IErrorCollect ec, IServiceProvider provider)
        {
            
        }

        protected virtual void validateMacro(QCodeMacro qCodeMacro, IErrorCollect ec, IServiceProvider provider)
        {
            
        }

        protected virtual void validateSentence(QCodeSentence qCodeSentence, IErrorCollect ec, IServiceProvider provider)
        {
                       
        }

        protected virtual void validateSubroutine(QCodeSubroutine qCodeSubroutine, IErrorCollect ec, IServiceProvider provider)
        {
            
        }
    }
    /// <summary>
    /// パス名が予約後と重複していないかをチェック
    /// </summary>
    class PathNameValidateRule : AbstractPathValidateRule
    {
        protected override void validatePath(NY9TQCodePath nY9TQCodePath, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(nY9TQCodePath, ec, provider);
        }
        protected override void validateBgPath(NY9TQCodeBgPath nY9TQCodeBgPath, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(nY9TQCodeBgPath, ec, provider);
        }
        protected override void validateSubroutine(QCodeSubroutine qCodeSubroutine, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(qCodeSubroutine, ec, provider);
        }

        protected override void validateSentence(QCodeSentence qCodeSentence, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(qCodeSentence, ec, provider);
        }

        protected override void validateMacro(QCodeMacro qCodeMacro, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(qCodeMacro, ec, provider);
        }
        /// <summary>
        /// A name that parses as a special path type is exempt even when it is also a reserved
        /// word. Only names that parse as UNKNOWN and appear in the reserved list raise CX1222,
        /// with the name as the message argument.
        /// </summary>
        void validateSingle(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            if(PathType.UNKNOWN == PathTypeUtil.ParsePathType(path.Name) && QCodeReservedNames.Exists(path.Name))
            {
                // 予約語として宣言されている場合はエラー
                ec.Add(path.Location, QCodeErrorId.CX1222, path.Name);

            }
        }
    }
    /// <summary>
    /// センテンス文判定
    /// </summary>
    class SentenceStepValidateRule : AbstractPathValidateRule
    {
        /// <summary>
        /// The walker visits every step in the sentence, including nested ones, and hands each
        /// concrete Step to validateStep.
        /// </summary>
        protected override void validateSentence(QCodeSentence sentence, IErrorCollect ec, IServiceProvider provider)
        {
            MyVisitor v = new MyVisitor();
            v.Handler = (s) => validateStep(s, sentence, provider, ec);
            sentence.Accept(v);
        }
        /// <summary>
        /// A conditional step gets CX1721 if either branch carries inline steps. A null branch and
        /// an empty branch are both accepted, so branches may only refer to other paths by name.
        /// Any StepSystemFunctionPlayS gets CX2403.
        /// </summary>
        void validateStep(Step step, QCodeSentence path, IServiceProvider provider, IErrorCollect ec)
        {
            if (step is StepConditionalBase)
            {
                var cond = step as Model.Steps.StepConditionalBase;
                if ((cond.TrueSteps != null && cond.TrueSteps.Any()) ||
                    (cond.FalseSteps != null && cond.FalseSteps.Any())
                    )
                {
                    ec.Add(cond.Location, QCodeErrorId.CX1721);
                }
            }
            else if(step is StepSystemFunctionPlayS)
            {
                ec.Add(step.Location, QCodeErrorId.CX2403);
            }
        }
        class MyVisitor : QCodeModelWalker
        {
            public Action<Step> Handler;

            /// <summary>
            /// The base walk runs first, so a step's children are checked before the step itself.
            /// Steps that implement IQCodeStep without deriving from Step are skipped.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if (step is Step) Handler?.Invoke(step as Model.Steps.Step);
            }
        }
    }

    /// <summary>
    /// 背景実行時に実行できない特殊パスが宣言されていないかをチェック
    /// </summary>
    class SpecialPathAsBgPathRule : AbstractPathValidateRule
    {
        /// <summary>
        /// Ordinary NY9TQCodePath objects are not overridden here, so they are never checked by
        /// this rule.
        /// </summary>
        protected override void validateBgPath(NY9TQCodeBgPath nY9TQCodeBgPath, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(nY9TQCodeBgPath, ec, provider);
        }
        protected override void validateSubroutine(QCodeSubroutine qCodeSubroutine, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(qCodeSubroutine, ec, provider);
        }

        protected override void validateMacro(QCodeMacro qCodeMacro, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(qCodeMacro, ec, provider);
        }

        protected override void validateSentence(QCodeSentence qCodeSentence, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(qCodeSentence, ec, provider);
        }

        /// <summary>
        /// Needs an IOptionService in the provider. CX3009 is raised only when the name parses to a
        /// known special path type and PathTypeUtil.Supports accepts that type for the current body
        /// id.
        /// </summary>
        void validateSingle(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService osv = provider.GetService<IOptionService>();
            var type = PathTypeUtil.ParsePathType(path.Name);
            if (type != PathType.UNKNOWN && PathTypeUtil.Supports(type, osv.Body.Id))
            {
                ec.Add(path.Location, QCodeErrorId.CX3009);
            }
        }
    }


    class SpecialPathOptionValidateRule : AbstractPathValidateRule
    {
        /// <summary>
        /// Only ordinary paths reach this rule. Because of the dispatch order, sentences,
        /// subroutines, macros and background paths never do.
        /// </summary>
        protected override void validatePath(NY9TQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService osv = provider.GetService<IOptionService>();
            if (path.Type == PathType.FG_MIN || path.Type == PathType.FG_SEC)
            {
                // The Equals call is made on the Base2 constant, so an unset option value is
                // simply unequal and still reports CX305E.
                if (!ClockTimeBase2.Base2.Equals(osv.GetValue(OptionId.ClockTimeBase)))
                {
                    // FG_MIN/FG_SEC はオプション基準2の選択時のみ選択可能
                    ec.Add(path.Location, QCodeErrorId.CX305E, path.Name);
                }
            }
        }
    }
}
