/*
 * Models a named mark state that owns a list of state paths. validate checks the name against the
 * reserved names and caps the number of paths. It adds each problem to the error collector rather
 * than throwing. AddRefCount defers to the QCodeElement base.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.States
{
    internal class QCodeActionMarkState : QCodeElement, IQCodeMarkState
    {
        private string name;
        private List<QCodeStatePath> paths = new List<QCodeStatePath>();

        public QCodeActionMarkState()
        {
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public int Id {
            get;
            set;
        }

        public List<QCodeStatePath> Paths {
            get { return paths; }
        }

        public override void AddRefCount(IServiceProvider provider)
        {
            base.AddRefCount(provider);
            IPathService pSvc = provider.GetService<IPathService>();
        }

        public void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The two checks are independent, so one call can report both errors at the mark
            // state's location.
            if (QCodeReservedNames.Exists(Name)) {
                ec.Add(Location, QCodeErrorId.LABEL_RESERVED, Name);
            }
            // Exactly 255 paths is accepted; a 256th path triggers the error.
            if (paths.Count > 255) {
                ec.Add(Location, QCodeErrorId.MARK_STATE_PATH_TOO_MUCH, 255);
            }

        }


    }
}
