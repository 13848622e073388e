/*
 * Base class for the compiled steps of a path. It stores the step's context (foreground path,
 * background path, macro, location, name, type) and derives from that context which firmware
 * thread operand the step targets and whether it runs in interrupt context. Subclasses supply
 * information gathering and validation and may override code generation, which otherwise throws
 * NotImplementedException. Placement rules come from ForbiddenInPaths, which IsForbiddenIn
 * consults only for path kinds the selected body supports.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Parse;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable 1591 // missing XML Document

namespace Quaneno.QCode.Compiler.NY6.Model
{
    internal abstract class Step : IQCodeStep, IUsageRestrictedStep
    {
        /// <summary>
        /// True when the foreground path has an interrupt-like type, including timer, init, valid
        /// and invalid handlers; false when no foreground path is set.
        /// </summary>
        internal bool InInterrupt
        {
            get
            {
                return path != null && (path.Type == PathType.Interrupt || path.Type == PathType.Timer ||
                        path.Type == PathType.BodyInit || path.Type == PathType.ChildInit ||
                         path.Type == PathType.BodyValid || path.Type == PathType.BodyInvalid || path.Type == PathType.ChildInvalid);
            }
        }

        /// <summary>
        /// Chooses the firmware operand for the step's thread: BG1 is checked before BG2, and FG is
        /// the fallback when neither applies, including when no path is set.
        /// </summary>
        protected INyasmExpression FBG
        {
            get
            {
                if (IsBg1)
                    return FirmwareApi.BG1;
                else if (IsBg2)
                    return FirmwareApi.BG2;
                return FirmwareApi.FG;
            }
        }

        /// <summary>
        /// Inside a subroutine the subroutine's usage flag decides; otherwise the background path's
        /// flag decides, and a step with no background path is not in BG1.
        /// </summary>
        protected bool IsBg1
        {
            get
            {
                if (FgPath is QCodeSubroutine)
                    return ((QCodeSubroutine)FgPath).UsedInBg1;
                if (bgPath == null)
                    return false;
                return bgPath.IsBg1;
            }
        }

        protected bool IsBg2
        {
            get
            {
                if (FgPath is QCodeSubroutine)
                    return ((QCodeSubroutine)FgPath).UsedInBg2;
                if (bgPath == null)
                    return false;
                return bgPath.IsBg2;
            }
        }

        /// <summary>
        /// Outside a subroutine any step with a foreground path counts as foreground; a subroutine
        /// step counts only if the subroutine is used in FG.
        /// </summary>
        protected bool IsFg
        {
            get
            {
                if (FgPath is QCodeSubroutine)
                    return ((QCodeSubroutine)FgPath).UsedInFg;
                return (FgPath != null);
            }
        }

        public abstract void collectInformation(IServiceProvider serviceProvider);

        public abstract void validate(IErrorCollect ec, IServiceProvider serviceProvider);

        public virtual void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitStep(this);
        }

        public virtual void calcRefCount(IServiceProvider provider)
        {

        }

        /// <summary>
        /// The default throws, so subclasses that emit code must override this, and
        /// codegenForSentence likewise for sentence code.
        /// </summary>
        public virtual INyasmCode codegen(IServiceProvider serviceProvider)
        {
            throw new NotImplementedException("not implemented");
        }

        public virtual INyasmCode codegenForSentence(IServiceProvider serviceProvider)
        {
            throw new NotImplementedException("not implemented");
        }

        public virtual void Accept(IStepVisitor visitor)
        {
            visitor.Accept(this);
        }

        protected Step()
        {
        }

        /// <summary>
        /// The interrupt paths, which run outside the foreground and background threads; steps
        /// that need a thread of their own are forbidden there.
        /// </summary>
        protected static readonly PathType[] subThread =
        {
            PathType.Intr_T1SSR, PathType.Intr_T1SSF, PathType.Intr_T2SSR, PathType.Intr_T2SSF,
            PathType.Intr_IO0, PathType.Intr_IO1, PathType.Intr_ADL, PathType.Intr_ADH
        };

        /// <summary>
        /// Empty by default, so a step is allowed in every path unless a subclass lists path types,
        /// for example subThread.
        /// </summary>
        protected virtual IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[0];
            }
        }

        /// <summary>
        /// Returns false for paths that are not QCodePath and for path types the current body does
        /// not support; otherwise it checks the parsed type against ForbiddenInPaths. For example,
        /// a path parsed as Intr_IO0 on a supporting body is forbidden for a subclass that returns
        /// subThread.
        /// </summary>
        public virtual bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if ((path as QCodePath) == null)
                return false;
            var option = provider.GetService<IOptionService>();
            var pathType = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(pathType, option.Body.Id))
                return false;
            return ForbiddenInPaths.Contains(pathType);
        }
        #region IQCodeStep memebers
        public virtual QCodeBgPath BgPath
        {
            get
            {
                return bgPath;
            }
            set
            {
                bgPath = value;
            }
        }

        public virtual QCodePath FgPath
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        public bool InMacro
        {
            get
            {
                return inMacro;
            }
            set
            {
                inMacro = value;
            }
        }

        public bool InSubroutine
        {
            get
            {
                return inSub;
            }
            set
            {
                inSub = value;
            }
        }

        public virtual Quaneno.Core.ITextLocation Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
            }
        }

        public virtual QCodeMacro Macro
        {
            get
            {
                return macro;
            }
            set
            {
                macro = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public IQCodePath ParentPath
        {
            get;
            set;
        }

        /// <summary>
        /// Always reported as resolved.
        /// </summary>
        public bool Resolved
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// False by default.
        /// </summary>
        public virtual bool SupportsSentence
        {
            get
            {
                return false;
            }
        }

        public StepType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }


        #endregion

        #region fields

        private QCodeBgPath bgPath;

        private bool inMacro = false;

        private bool inSub = false;

        private Quaneno.Core.ITextLocation location;

        private QCodeMacro macro;

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private String name = "";

        private QCodePath path;

        private StepType type;

        #endregion
    }
}
