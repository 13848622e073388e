/*
 * Base for named step paths. Assigning Name sets Type from the trimmed text, and Steps exposes
 * StepsImpl as IQCodeStep items. Validation walks each step under the reentrancy guardian, and
 * reference counting walks the steps on the first reference only.
 */
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    /// <summary>
    /// The debugger shows the path name and the number of concrete steps.
    /// </summary>
    [DebuggerDisplay("Path: {name}, Steps: {StepsImpl.Count}")]
    internal class QCodePath : QCodeElement, IQCodePath
    {
        #region property

        private string name = null;

        /// <summary>
        /// The public setter lets Type be changed on its own, but any later Name assignment
        /// overwrites it.
        /// </summary>
        public PathType Type { get; set; }
        public List<Step> StepsImpl { get; } = new List<Step>();

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                // Name must be non-null because Trim is called on it before conversion.
                Type = EnumHelper.ConvertFrom<PathType>(value.Trim());
            }
        }
        public IList<IQCodeStep> Steps { get; }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public QCodePath()
        {
            Steps = new CastList<Step, IQCodeStep>(StepsImpl);
        }

        /// <summary>
        /// 文法チェック
        /// </summary>
        /// <param name="ec">エラー収集先</param>
        public virtual void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var guardian = provider.GetService<IElementReentrantGuardianService>();
            if (guardian.IsReentrant(this))
            {
                return;
            }
            // Registering before the loop makes a nested validate of this path that the guardian
            // flags return without walking the steps again; no reserved-name check is done here.
            guardian.Add(this);

            for (int i = 0; i < StepsImpl.Count; ++i)
            {
                StepsImpl[i].validate(ec, provider);
            }
        }

        /// <summary>
        /// Refカウントを増やす
        /// </summary>
        public override void AddRefCount(IServiceProvider provider)
        {
            base.AddRefCount(provider);
            if (RefCount > 1)
                return;

            for (int i = 0; i < StepsImpl.Count; ++i)
            {
                StepsImpl[i].calcRefCount(provider);
            }
        }

        public void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitPath(this);
        }
    }
}
