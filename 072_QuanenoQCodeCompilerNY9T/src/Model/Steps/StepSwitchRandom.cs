/*
 * Builds a switch whose selector comes from the random-number registers, with one path per value
 * from 0 to options.Random. collectInformation sets the path count and whether the value needs the
 * high byte. validate checks that count against the declared paths. The render methods load
 * RANDOMH, RANDOML, or RANDOML alone.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSwitchRandom : StepSwitchBase
    {
        private int maxPaths;
        /// <summary>
        /// Starts as true and becomes false only when collectInformation finds Random at most 15.
        /// </summary>
        private bool over16 = true;
        public StepSwitchRandom()
            : base()
        {

        }

        protected override bool Over16Paths
        {
            get { return over16; }
        }

        protected override int MaxPaths
        {
            get { return maxPaths; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();

            base.collectInformation(provider);
            // Random 15 gives 16 paths with over16 false; Random 16 gives 17 paths and leaves
            // over16 true.
            this.maxPaths = options.Random + 1;

            if (options.Random <= 15)
                this.over16 = false;
        }
        /// <summary>
        /// Lähettää virheilmoituksia virheiden sattuessa.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();

            // Random 0 gives a single possible path, which is reported as an error.
            if (options.Random == 0)
                ec.Add(this.Location, Quaneno.QCode.Compiler.QCodeErrorId.JUST_ONE_PATH_RANDOM);

            // With Random 3 there are 4 possible values, so declaring 5 paths reports the error.
            if (options.Random + 1 < Paths.Count)
                ec.Add(this.Location, Quaneno.QCode.Compiler.QCodeErrorId.SWITCH_ANDOM_FEWER_PATHS);

            base.validate(ec, provider);
        }

        protected override INyasmCode renderLoadHighByteToAcc(IServiceProvider provider)
        {
            return new NyasmCodeCollection()
                .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.RANDOM_PAGE.ToString())))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression("RANDOMH")));
        }

        protected override INyasmCode renderLoadLowByteToAcc(IServiceProvider provider)
        {
            // No MPG is emitted here, so RANDOML is read from the page that is already selected,
            // such as RANDOM_PAGE set by the high-byte load.
            return new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression("RANDOML"));
        }

        protected override INyasmCode renderLoadToAcc(IServiceProvider provider)
        {
            return new NyasmCodeCollection()
                .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.RANDOM_PAGE.ToString())))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression("RANDOML")));

        }

        #region QCodeStep Members
        #endregion SignalStep Members

        
    }
}
