/*
 * Models the BG step, which carries two background path names. Each name may be empty, "x", "off"
 * (any case) or a path name, and every phase treats empty and x slots as skipped.
 * collectInformation may move a lone argument into the second slot and records stop flags.
 * validate and calcRefCount then see the adjusted names, so collection has to run before them.
 * codegen emits the stop commands first and then one BG command carrying two path ids.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionBackground: StepSystemFunction
    {
        public StepSystemFunctionBackground()
        {
        }

        public string BgPath1 { get; set; }
        public string BgPath2 { get; set; }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var svc = provider.GetService<IPathService>();
            // A slot that is empty, x or off keeps the id 0 in the BG command.
            int bg1 = 0;
            int bg2 = 0;
            var collection = new NyasmCodeCollection();
            // Stop commands come before BG, so BgPath1 = "off" with BgPath2 = "x" yields StopBg1
            // followed by BG 0, 0.
            if ("off".Equals(BgPath1, StringComparison.OrdinalIgnoreCase))
                collection.AddCode(new NyasmCommand("StopBg1"));

            if ("off".Equals(BgPath2, StringComparison.OrdinalIgnoreCase))
                collection.AddCode(new NyasmCommand("StopBg2"));

            // GetBg1Path is reached only for real names, which validate has already checked with
            // ContainsBg1Path.
            if (!string.IsNullOrEmpty(BgPath1) && 
                !"x".Equals(BgPath1, StringComparison.OrdinalIgnoreCase) && 
                !"off".Equals(BgPath1, StringComparison.OrdinalIgnoreCase))
                bg1 = svc.GetBg1Path(BgPath1).Id;

            if (!string.IsNullOrEmpty(BgPath2) &&
                !"x".Equals(BgPath2, StringComparison.OrdinalIgnoreCase) &&
                !"off".Equals(BgPath2, StringComparison.OrdinalIgnoreCase))
                bg2 = svc.GetBg2Path(BgPath2).Id;

            return collection.AddCode(new NyasmCommand("BG", CodegenHelper.AsExpression(bg1), CodegenHelper.AsExpression(bg2)));
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();
            var pathsvc = provider.GetService<IPathService>();

            // When the second slot is empty and the first name is a known BG2 path, the name moves
            // to slot two and slot one becomes x. For example, BG(drum) with drum a BG2 path
            // becomes BgPath1 = x, BgPath2 = drum.
            if (string.IsNullOrEmpty(BgPath2) && pathsvc.ContainsBg2Path(BgPath1))
            {
                BgPath2 = BgPath1;
                BgPath1 = "x";
            }

            // These checks run after the swap, so the stop flags reflect the final slot contents.
            if ("off".Equals(BgPath1, StringComparison.OrdinalIgnoreCase))
                pc.Set(ConfigId.STOP_BG1);

            if ("off".Equals(BgPath2, StringComparison.OrdinalIgnoreCase))
                pc.Set(ConfigId.STOP_BG2);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pathsvc = provider.GetService<IPathService>();

            if(InInterrupt)
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_IN_PATH, "BG(path1,path2)");

            // BG1 and BG2 names are looked up in separate tables and reported under different
            // error ids.
            if (!string.IsNullOrEmpty(BgPath1) && 
                !"x".Equals(BgPath1, StringComparison.OrdinalIgnoreCase) && 
                !"off".Equals(BgPath1, StringComparison.OrdinalIgnoreCase) &&
                !pathsvc.ContainsBg1Path(BgPath1))
                ec.Add(Location, QCodeErrorId.UNRECOGNIZED_PATH, BgPath1);

            if (!string.IsNullOrEmpty(BgPath2) &&
                !"x".Equals(BgPath2, StringComparison.OrdinalIgnoreCase) &&
                !"off".Equals(BgPath2, StringComparison.OrdinalIgnoreCase) &&
                !pathsvc.ContainsBg2Path(BgPath2))
                ec.Add(Location, QCodeErrorId.UNRECOGNIZED_BG2_PATH, BgPath2);
        }

        /// <summary>
        /// Base counting runs first; after it, each real path name adds one reference through the
        /// path service.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            var pathsvc = provider.GetService<IPathService>();

            if (!string.IsNullOrEmpty(BgPath1) &&
                !"x".Equals(BgPath1, StringComparison.OrdinalIgnoreCase) &&
                !"off".Equals(BgPath1, StringComparison.OrdinalIgnoreCase))
                pathsvc.AddRefCount(BgPath1, provider);

            if (!string.IsNullOrEmpty(BgPath2) &&
                !"x".Equals(BgPath2, StringComparison.OrdinalIgnoreCase) &&
                !"off".Equals(BgPath2, StringComparison.OrdinalIgnoreCase))
                pathsvc.AddRefCount(BgPath2, provider);
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            // The same five path types as the key steps are forbidden.
            get { return new[] { PathType.AFTER_RELEASE, PathType.BEFORE_PRESS, PathType.BEFORE_RELEASE, PathType.HOLD, PathType.RELEASE }; }
        }
    }
}
