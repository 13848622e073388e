/*
 * Supplies three do-while creators, for binary comparison, method call and port mask conditions,
 * all sharing the PathStepBuilder passed to the constructor.
 */
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY9T.Builders.LoopStepCreators
{
	class DoWhileStepHandler : DoWhileStepHandlerBase
	{
		private readonly PathStepBuilder stepBuilder;

		public DoWhileStepHandler(PathStepBuilder stepBuilder)
		{
			this.stepBuilder = stepBuilder;
		}

		/// <summary>
		/// Each call makes a new array with new creator instances.
		/// </summary>
		protected override IDoWhileStepCreator[] GetCreators()
		{
			return new IDoWhileStepCreator[]{
				new BinaryCompareDoWhileStepCreator(stepBuilder), 
				new MethodDoWhileStepCreator(stepBuilder), 
				new PortMaskDoWhileStepCreator(stepBuilder)
			};
		}
	}
}
