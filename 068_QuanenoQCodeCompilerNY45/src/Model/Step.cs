/*
 * Base model for one compiled step. Subclasses supply validate, collectInformation and codegen,
 * while resolve and calcRefCount do nothing by default. Each step records whether it sits in a
 * foreground path (FgPath), a background path (BgPath) or a macro. The Bg and Interrupt flags are
 * derived from those paths rather than stored. Usage restriction comes from the ForbiddenPaths
 * list that subclasses override, checked through IsForbiddenIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Model;

using QStepUnknown = Quaneno.QCode.Compiler.NY45.Model.StepUnknown;
using Quaneno.QCode.Compiler.NY45.CodeGen;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    internal abstract class Step : IQCodeStep , IUsageRestrictedStep
    {
        public abstract void validate(IErrorCollect ec, IServiceProvider provider);
        /// <summary>
        /// 必要な指定回数を集計をします。このメソッドは、すべてのオペランドが取得された後に呼ばれます。
        /// </summary>
        public abstract void collectInformation(IServiceProvider provider);
        public abstract INyasmCode codegen(IServiceProvider provider);



        public bool Resolved { get; set; }
        public string Name { get; set; }
        public StepType Type { get; set; }
        public bool InMacro { get; set; }

        /// <summary>
        /// IsBg1 and IsBg2 defer to the background path and are false whenever BgPath is null, so a
        /// step without a background path is treated as foreground.
        /// </summary>
        public bool IsBg { get { return BgPath != null; } }
        public bool IsBg1 { get { return BgPath != null && BgPath.IsBg1; } }
        public bool IsBg2 { get { return BgPath != null && BgPath.IsBg2; } }
        public bool InSubroutine { get; set; }

        public virtual QCodePath FgPath { get; set; }
        public virtual QCodeBgPath BgPath { get; set; }

        protected Step()
            : base()
        {

            Resolved = false;
            Name = "";
            InMacro = false;
            InSubroutine = false;
            FgPath = null;
            BgPath = null;
            Macro = null;
        }




        public QCodeMacro Macro { get; set; }
        public Quaneno.Core.ITextLocation Location { get; set; }
        /// <summary>
        /// Compares the foreground path's name with "Interrupt" ignoring case, so "INTERRUPT" also
        /// counts. It is false when FgPath is null.
        /// </summary>
        internal bool InInterrupt { get { return FgPath != null && "Interrupt".Equals(FgPath.Name, StringComparison.OrdinalIgnoreCase); } }
        
        public virtual void resolve(IServiceProvider provider)
        {
        }

        public virtual void calcRefCount(IServiceProvider provider)
        {
        }

        public virtual void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitStep(this);
        }



        protected virtual IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                // Empty by default, so a step that does not override this is never forbidden
                // anywhere.
                return new PathType[0];
            }
        }

        public virtual bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Only QCodePath instances are checked; any other path implementation is allowed.
            if (!(path is QCodePath))
                return false;
            var currentTrg = PathTypeUtil.ParsePathType(path.Name);
            var options = provider.GetService<IOptionService>();
            // A path type that the current option body does not support is never reported as
            // forbidden, even if it appears in ForbiddenPaths.
            if (!PathTypeUtil.Supports(currentTrg, options.Body.Id))
            {
                return false;
            }
            return ForbiddenPaths.Contains(currentTrg);
        }

        public IQCodePath ParentPath { get; set; }
    }
}
