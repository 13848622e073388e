/*
 * A background path: a named list of steps whose Type is derived from the name, plus flags for use
 * in the normal flow and in an interrupt. Validation reports a reserved name, registers the path
 * with the reentrancy guardian, then validates each step. Reference counting walks the steps only
 * on the first reference. IsBg1 and IsBg2 tell the two subclasses apart only by runtime type.
 */
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    internal abstract class QCodeBgPath : QCodeElement, IQCodePath
    {
        private int id;
        /// <summary>
        /// Stays at the enum's zero value until Name is first assigned.
        /// </summary>
        private PathType type = 0;
        private string name = null;
        private bool usedNormally = false;
        private bool usedInInterrupt = false;
        private List<Step> steps = new List<Step>();

        public QCodeBgPath()
        {
            // Steps gives callers the steps typed as IQCodeStep through CastList, while StepsImpl
            // hands out the concrete List<Step>.
            Steps = new CastList<Step, IQCodeStep>(steps);
        }

        public bool IsBg1
        {
            get
            {
                return (this is QCodeBgPath1);
            }
        }

        public bool IsBg2
        {
            get
            {
                return (this is QCodeBgPath2);
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
            internal set
            {
                id = value;
            }
        }
        public PathType Type
        {
            get
            {
                return type;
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
                // Name must be non-null because Trim is called on it; surrounding spaces are
                // ignored when deriving Type but kept in Name.
                type = EnumHelper.ConvertFrom<PathType>(value.Trim());
            }
        }

        public IList<IQCodeStep> Steps { get; private set; }
        public List<Step> StepsImpl
        {
            get
            {
                return steps;
            }
        }

        public bool UsedNormally
        {
            get
            {
                return usedNormally;
            }
            set
            {
                usedNormally = value;
            }
        }
        public bool UsedInInterrupt
        {
            get
            {
                return usedInInterrupt;
            }
            set
            {
                usedInInterrupt = value;
            }
        }

        public void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // Runs before the guardian test, so a reserved name is reported on every call,
            // re-entrant ones included.
            if (QCodeReservedNames.Exists(this.Name))
            {
                ec.Add(this.Location, QCodeErrorId.Path__0__is_reserved_variable_name, this.Name);
            }
            var guardian = provider.GetService<IElementReentrantGuardianService>();
            if (guardian.IsReentrant(this))
            {
                return;
            }
            // Registered before the steps are walked, so a nested validate of this path that the
            // guardian flags returns without recursing.
            guardian.Add(this);

            for (int i = 0; i < steps.Count; ++i)
            {
                steps[i].validate(ec, provider);
            }
        }

        public override void AddRefCount(System.IServiceProvider provider)
        {
            base.AddRefCount(provider);
            // Steps propagate counts only while RefCount is at most 1 after the base call, so
            // later references skip this loop.
            if (RefCount > 1)
                return;

            for (int i = 0; i < steps.Count; ++i)
            {
                steps[i].calcRefCount(provider);
            }
        }

        public void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitPath(this);
        }
    }
}
