/*
 * Chain handler for switch statements. The first of the subclass's switch creators that accepts
 * the statement supplies the step. This class then adds one StepSwitchPath per path name, in
 * source order. Non-switch steps, or a switch that no creator accepts, yield null so the chain
 * continues.
 */
using System;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    using Syntax.Steps;

    /// <summary>
    /// switch文を生成するハンドラのベースクラスです。
    /// </summary>
    abstract class SwitchStepHandlerBase : StepCreateHandler
    {
        private ISwitchStepCreator[] _stepCreators;

        /// <summary>
        /// StepSwitchの生成器を返すメソッド。
        /// </summary>
        /// <returns></returns>
        protected abstract ISwitchStepCreator[] GetCreators();

        /// <summary>
        /// StepSwitchの生成器を返します。
        /// </summary>
        private ISwitchStepCreator[] StepCreators
        {
            // GetCreators is called on first use and its array is cached for later calls.
            get
            {
                if (_stepCreators == null)
                {
                    _stepCreators = GetCreators();
                }
                return _stepCreators;
            }
        }

        protected sealed override IQCodeStep CreateStep(IStep node)
        {
            if (!(node is SwitchStep))
                return null;
            var switchStmt = (SwitchStep)node;

            var switchStep = CreateSwitchStep(switchStmt);
            if (switchStep == null)
                return null;

            foreach (var path in switchStmt.Paths.PathNames)
            {
                IKeywordToken pathKey = path.Keyword;
                var switchPath = new StepSwitchPath();
                // A path keyword named x, in any case, leaves Name unset while its location is
                // still recorded. For example, paths a, X, b give three paths, the second without
                // a Name.
                if (!(pathKey.Name.Equals("x", StringComparison.OrdinalIgnoreCase)))
                {
                    switchPath.Name = pathKey.Name;
                }
                switchPath.Location = pathKey.Location;
                switchStep.Paths.Add(switchPath);
            }

            return switchStep;
        }

        /// <summary>
        /// StepSwitchを生成します。
        /// </summary>
        /// <param name="switchStmt"></param>
        /// <returns></returns>
        private IStepSwitch CreateSwitchStep(SwitchStep switchStmt)
        {
            // Creators are tried in array order, so an earlier one wins when several would accept
            // the statement.
            foreach (var creator in StepCreators)
            {
                IStepSwitch step;
                if (creator.TryCreate(switchStmt, out step))
                {
                    return step;
                }
            }

            return null;
        }
    }
}
