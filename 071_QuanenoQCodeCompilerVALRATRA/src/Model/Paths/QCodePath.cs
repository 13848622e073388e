/*
 * General path model used by sentences, macros, subroutines and IR receive paths. It holds a name,
 * a PathType derived from that name, an ordered step list, usage flags, a reference count and a
 * source location. It passes itself to visitors through Accept.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Paths
{
    //could be IR, BG, or part of sentence
    internal class QCodePath : IQCodePath, IQCodeElement
    {
        private string name;
        public int RefCount = 0;
        public ITextLocation Location { get; set; } = Quaneno.QCode.Syntax.Location.NO_LOCATION;

        public QCodePath()
        {
            StepsImpl = new List<Step>();
            // Steps is built over the StepsImpl list, and neither property can be reassigned after
            // construction.
            this.Steps = new CastList<Step, IQCodeStep>(StepsImpl);
        }

        public PathType Type { get; set; }


        public List<Step> StepsImpl { get;}


        public bool UsedNormally { get; set; }


        public bool UsedInInterrupt { get; set; }


        public string Name {
            get { return this.name; }
            set {
                name = value;
                // Assigning Name re-derives Type from the trimmed name, so the name must not be
                // null. Type also has a public setter, so whichever is written last wins.
                this.Type = EnumHelper.ConvertFrom<PathType>(value.Trim());
            }
        }

        public IList<IQCodeStep> Steps { get;  }

        public void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitPath(this);
        }

    }
}
