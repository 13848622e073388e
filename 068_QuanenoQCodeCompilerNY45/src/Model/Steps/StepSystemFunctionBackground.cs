/*
 * Turns a background statement into assembler code for two background slots, each holding a path
 * name, "off" or "x". collectInformation runs first: it can move a lone first name into the second
 * slot and it records which slots get stopped. validate reports names that are not known
 * background paths. calcRefCount counts each real path, and codegen emits optional stop commands
 * followed by one BG command carrying both path ids. Because collectInformation rewrites the
 * fields, the later methods see the moved value.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionBackground : StepSystemFunction, IUsageRestrictedStep
    {
        /// <summary>
        /// Besides real path names, these slots take the words "off" and "x", and no method looks
        /// either word up as a path; an empty or null slot is also skipped by every lookup.
        /// </summary>
        private String bgPath1;
        private String bgPath2;
        /// <summary>
        /// Assigning null throws from ToLower. Because the value is stored lowercased, codegen and
        /// calcRefCount can compare against "off" and "x" with plain case-sensitive Equals.
        /// </summary>
        public String BgPath1
        {
            get { return bgPath1; }
            set { bgPath1 = value.ToLower(); }
        }

        public String BgPath2
        {
            get { return bgPath2; }
            set { bgPath2 = value.ToLower(); }
        }

        public StepSystemFunctionBackground()
            : base()
        {
        }

        /// <summary>
        /// Each slot gets id 0 unless it holds a real path name, in which case the id comes from
        /// the matching background table of the path service.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();
            int bgPath1Id = 0, bgPath2Id = 0;

            NyasmCodeCollection code = new NyasmCodeCollection();
            // A stop command is emitted ahead of the BG command, so the slot is stopped before any
            // new ids apply.
            if ("off".Equals(bgPath1))
            {
                code.AddCode(new NyasmCommand("StopBg1"));

            }
            if ("off".Equals(bgPath2))
            {
                code.AddCode(new NyasmCommand("StopBg2"));

            }
            if (!string.IsNullOrEmpty(bgPath1) && !"x".Equals(bgPath1) && !"off".Equals(bgPath1))
            {
                bgPath1Id = pathService.GetBg1Path(bgPath1).Id;
            }
            if (!string.IsNullOrEmpty(bgPath2) && !"x".Equals(bgPath2) && !"off".Equals(bgPath2))
            {
                bgPath2Id = pathService.GetBg2Path(bgPath2).Id;
            }
            // BG is emitted in every case. For example, bgPath1 "off" and bgPath2 "x" give StopBg1
            // followed by BG 0, 0.
            code.AddCode(new NyasmCommand("BG", bgPath1Id.AsExpression(), bgPath2Id.AsExpression()));
            
            return code;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IPathService pathService = provider.GetService<IPathService>();

            // A single name that belongs to the background-2 table is moved to slot 2, and slot 1
            // becomes "x". The field is written directly, bypassing the setter.
            if (string.IsNullOrEmpty(bgPath2) && pathService.ContainsBg2Path(BgPath1))
            {
                BgPath2 = bgPath1;
                bgPath1 = "x";
            }

            // These flags tell the program config that the stop routines are needed somewhere in
            // the program.
            if ("off".Equals(BgPath1, StringComparison.OrdinalIgnoreCase))
            {
                config.hasStopBG1 = true;
            }
            if ("off".Equals(BgPath2, StringComparison.OrdinalIgnoreCase))
            {
                config.hasStopBG2 = true;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();
            // The same "x" and "off" exemptions as in codegen apply, so only real names are
            // checked, each against its own slot's table.
            if (!string.IsNullOrEmpty(BgPath1) &&
                !"x".Equals(BgPath1, StringComparison.OrdinalIgnoreCase) &&
                !"off".Equals(BgPath1, StringComparison.OrdinalIgnoreCase) &&
                !pathService.ContainsBg1Path(bgPath1))
            {
                ec.Add(Location, QCodeErrorId.BackgroundDoesnotExist, bgPath1);
            }
            if (!string.IsNullOrEmpty(BgPath2) &&
                !"x".Equals(BgPath2, StringComparison.OrdinalIgnoreCase) &&
                !"off".Equals(BgPath2, StringComparison.OrdinalIgnoreCase) &&
                !pathService.ContainsBg2Path(bgPath2))
            {
                ec.Add(Location, QCodeErrorId.Background2DoesnotExist, bgPath2);
            }
        }

        /// <summary>
        /// This applies the same filter as codegen, so only real path names add to the path
        /// reference counts.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            IPathService pathService = provider.GetService<IPathService>();

            if (!string.IsNullOrEmpty(bgPath1) && !"x".Equals(bgPath1) && !"off".Equals(bgPath1))
            {
                pathService.AddRefCount(bgPath1, provider);
            }
            if (!string.IsNullOrEmpty(bgPath2) && !"x".Equals(bgPath2) && !"off".Equals(bgPath2))
            {
                pathService.AddRefCount(bgPath2, provider);
            }
        }
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Subroutine, PathType.Template };
            }
        }
    }
}
