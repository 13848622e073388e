/*
 * Branches to one of several paths using the system random value. collectInformation decides
 * whether more than 16 paths can be addressed, based on the configured maximum random value, and
 * validate checks that this maximum can reach every path. codegen emits a SwitchByVar macro that
 * reads the whole random value or one part of it, and hands the jump table to the extra-routine
 * collector.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps

{
    internal class StepSwitchRandom : StepSwitchBase
    {
        protected override bool Over16Paths
        {
            get
            {
                return this.over16;
            }
        }

        public ReadType Part
        {
            get; set;
        }

        /// <summary>
        /// Defaults to true, and only collectInformation can lower it, so before that pass
        /// Over16Paths reports true.
        /// </summary>
        bool over16 = true;

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var option_service = provider.GetService<IOptionService>();

            // Example: a MaxRandom of 15 clears the flag, while 16 leaves it true.
            if(option_service.MaxRandom <= 15)
            {
                over16 = false;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var optionservice = provider.GetService<IOptionService>();

            if(optionservice.MaxRandom == 0)
            {
                ec.Add(Location, QCodeErrorId.ERR_RND_SWITCH_MAX_RND_VALUE);
            }

            // Example: a MaxRandom of 3 covers up to 4 paths, so 5 paths are reported as too many.
            if(optionservice.MaxRandom+1 < Paths.Count)
            {
                ec.Add(Location, QCodeErrorId.ERR_RND_SWITCH_VALUE_LOW);
            }

            base.validate(ec, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var id = StepIdCounter.GetId();
            
            var repo = new NyasmCodeCollection();
            var args = new List<INyasmExpression>();

            // The first argument is 1 when the whole value is read, and 0 for HIGH or LOW.
            args.Add(this.Part == ReadType.ALL ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0));
            args.Add(FBG);
            args.Add(CodegenHelper.AsExpression("SYS_PAGE"));

            // HIGH reads from the address one past R_SYS_RANDOM; LOW and ALL read R_SYS_Random
            // directly.
            if(Part == ReadType.HIGH)
            {
                args.Add(new NyasmAddExpression(CodegenHelper.AsExpression("R_SYS_RANDOM"),CodegenHelper.AsExpression(1)));
            }else{
                args.Add(new NyasmIdentifierExpression("R_SYS_Random"));
            }
            
            args.Add(CodegenHelper.AsExpression(Paths.Count));
            args.Add(new NyasmIdentifierExpression(RenderFormat.SWITCH_TABLE_LABEL(id)));
            // The random switch passes 1 as the last argument, whereas the operand switch passes
            // 0.
            args.Add(CodegenHelper.AsExpression(1));

            repo.AddCode(new NyasmCommand("M_QCI_SwitchByVar",args.ToArray()));

            var extra_routine_repo = new NyasmCodeCollection();
            extra_routine_repo.AddCode(new NyasmLabel(RenderFormat.SWITCH_TABLE_LABEL(id)));
            foreach (StepSwitchPath p in Paths)
            {
                extra_routine_repo.AddCode(
                    NY7CodegenHelper.GeneratePathTableEntry(p.Name, provider)    
                );
            }
            provider.GetService<IExtraCodegenRoutineCollector>().Add(extra_routine_repo);

            return repo;
        }

        /// <summary>
        /// Selects which part of the random value the switch reads.
        /// </summary>
        public enum ReadType
        {
            HIGH,LOW,ALL
        }
    }
}
