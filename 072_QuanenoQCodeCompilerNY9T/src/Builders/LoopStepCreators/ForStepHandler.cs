/*
 * Registers ForStepCreator as the only for-loop creator, handing it the PathStepBuilder received
 * by the constructor.
 */
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY9T.Builders.LoopStepCreators
{
	class ForStepHandler : ForStepHandlerBase
	{
		private readonly PathStepBuilder stepBuilder;

		public ForStepHandler(PathStepBuilder stepBuilder)
		{
			this.stepBuilder = stepBuilder;
		}

		protected override IForStepCreator[] GetCreators()
		{
			return new IForStepCreator[]{new ForStepCreator(stepBuilder)};
		}
	}
}
