/*
 * Models a background code path: a name parsed into a PathType, an ordered list of steps exposed
 * both as concrete Step objects and as IQCodeStep, usage flags and a reference count set by other
 * passes. The two concrete kinds, QCodeBgPath1 and QCodeBgPath2, are told apart by IsBg1 and
 * IsBg2, and visitors reach a path through Accept.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Paths
{
    abstract class QCodeBgPath : IQCodeElement, IQCodePath {
        private string name;
        private PathType type;
        private List<Step> steps = new List<Step>();
        public int RefCount = 0;
        public ITextLocation Location { get; set; } = Quaneno.QCode.Syntax.Location.NO_LOCATION;

        public QCodeBgPath()
        {
            // Steps is created once per instance over the steps field that StepsImpl returns; its
            // setter is private, so it is not replaced later.
            this.Steps = new CastList<Step, IQCodeStep>(steps);
        }


        public int Id {
            get;
            set;
        }


        public bool IsBg1 {
            get { return this is QCodeBgPath1; }
        }


        public bool IsBg2 {
            get { return this is QCodeBgPath2; }
        }


        public string Name {
            get { return this.name; }
            set {
                name = value;
                // Setting Name also sets Type from the trimmed value, so the value must not be
                // null, and Type keeps its default until Name is set.
                type = EnumHelper.ConvertFrom<PathType>(value.Trim());
            }
        }


        public IList<IQCodeStep> Steps {
            get;
            private set;
        }

        public List<Step> StepsImpl {
            get { return steps; }
        }


        public PathType Type {
            get { return this.type; }
        }


        public bool UsedInInterrupt {
            get;
            set;
        }


        public bool UsedNormally {
            get;
            set;
        }


        public void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitPath(this);
        }

    }
}
