/*
 * Abstract base for melody-play steps. It holds the S-mode choice, which is fixed at construction
 * and has no setter. Its validate runs the inherited validation and then reports
 * SkillNeedsProperty when no melody database exists. Subclasses such as StepSystemFunctionPlayM
 * call it before their own checks.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    //M_QCI_PlayM
    abstract class StepSystemFunctionPlayMBase : StepSystemFunctionPlayBase
    {
        /// <summary>
        /// Assigned only by the constructor, so a step keeps one mode for its whole lifetime.
        /// </summary>
        private bool sMode = false;

        /// <summary>
        /// Ctor
        /// </summary>
        public StepSystemFunctionPlayMBase(bool sMode)
        {
            this.sMode = sMode;
        }

        protected bool SMode { get { return this.sMode; } }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var optSvc = provider.GetService<IOptionService>();

            //プロパティチェック
            var spropSvc = provider.GetService<IMelodyDatabaseService>();
            // The error is added without ending validation, so a subclass's checks still run after
            // this call returns.
            if (!spropSvc.Exists())
                ec.Add(this.Location, QCodeErrorId.SkillNeedsProperty);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.BG1, PathType.BG2, PathType.FG, PathType.SMFTrack, PathType.InterruptMEE, PathType.InterruptEMI, PathType.InterruptTimer };
            }
        }
    }
}
