/*
 * Serves as the abstract base for PlayT-style steps. A boolean fixed at construction selects the S
 * variant (PlayTS) or the plain one (PlayT). After the base play checks, `validate` reports use
 * inside an interrupt, naming the variant. It also reports any chip whose group is not ME.
 */
using System;

using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
    internal abstract class StepSystemFunctionPlayT : StepSystemFunctionPlayBase {
        private bool sMode;

        public StepSystemFunctionPlayT(bool sMode) {
            this.sMode = sMode;
        }

        internal bool SMode {
            get { return sMode; }
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider) {
            base.validate(ec, provider);

            var optService = provider.GetService<IOptionService>();
            // The interrupt and chip errors are independent, so one step can report both.
            if (InInterrupt) {
                if(sMode){
                    ec.Add(Location, QCodeErrorId.NotAllowInInterrupt, "PlayTS");
                }else{
                    ec.Add(Location, QCodeErrorId.NotAllowInInterrupt, "PlayT");
                }
            }                

            if (optService.ChipGroup != ChipGroup.ME) {
                ec.Add(Location, QCodeErrorId.NotSupportedForCurrentChip);
            }
           
        }
    }
}
