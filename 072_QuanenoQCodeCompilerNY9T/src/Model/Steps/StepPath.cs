/*
 * Models a step that transfers control to a named foreground path. It counts a reference to that
 * path and emits an XJMP to the path's label. It checks that the target exists and has an allowed
 * type. On OS7016Lite it also records whether the jump comes from the interrupt path or from
 * ordinary code. The path service obtained from the provider holds these counts and usage flags.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {
    /**
     * os7016lite需要做path拆分
     */
    class StepPath : Step{

        private bool isSystemPath = false;

        public StepPath() {
            this.Type = StepType.PATH;
        }

        public bool IsSystemPath {
            get { return this.isSystemPath; }
            set { this.isSystemPath = value; }
        }

        /// <summary>
        /// After the base count, adds one reference to the target path in the path service, keyed
        /// by this step's Name.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider) {
            base.calcRefCount(provider);
            IPathService pathService = provider.GetService<IPathService>();
            pathService.AddRefCount(this.Name,provider);
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            // The step's whole output is one jump whose operand is the label
            // RenderFormat.FormatPathLabel builds from Name.
            return new NyasmCommand(AsmCommand.XJMP,CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(this.Name)));
        }

        public override void collectInformation(IServiceProvider provider) {
            IOptionService optionService = provider.GetService<IOptionService>();
            if(optionService.ChipFamily == ChipFamily.OS7016Lite){
                //如果是融合程序就不需要做分拆工作
                IPathService pathService = provider.GetService<IPathService>();
                // Only foreground steps that name a known foreground path mark usage; steps in
                // either background thread leave the flags untouched.
                if(pathService.ContainsFgPath(this.Name) && !this.IsBg1 && !this.IsBg2){
                    NY9TQCodePath p = pathService.GetFgPath(this.Name);
                    //如果是中断path
                    if("interrupt".Equals(this.FgPath.Name.ToLower().Trim())){
                        p.UsedInInterrupt = true;
                    }else{
                        p.UsedNormally = true;
                    }
                }
            }
        }

        public override void validate(IErrorCollect ec,IServiceProvider provider) {
            IPathService pathService = provider.GetService<IPathService>();
            if(!pathService.ContainsFgPath(this.Name)){
                ec.Add(
                    this.Location,
                    QCodeErrorId.COMPILER_PROJ_INCONSISTENT_PATH,
                    this.Name
                    );
                // Returning here skips the type check, which would otherwise look up the
                // unregistered name.
                return;
            }
            // 判读路径类型: a foreground path is an ordinary path or PowerOn, the entry path.
            var type = pathService.GetFgPath(this.Name).Type;
            if(type != PathType.UNKNOWN && type != PathType.Power){
                ec.Add(
                    this.Location,
                    QCodeErrorId.COMPILER_INVALID_FG_PATH
                    );
            }
        }
    }//!StepPath   
}
