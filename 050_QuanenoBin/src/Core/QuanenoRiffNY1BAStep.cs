/*
 * Binds the shared NY1 step reader and writer to the NY1BAStep type.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffNY1BAStep : AbstractQuanenoRiffNY1Step<NY1BAStep>
	{
		public QuanenoRiffNY1BAStep(NY1BAStep step) : base(step) { }
		public QuanenoRiffNY1BAStep(BinaryReader reader) : base(reader) { }
	}
}
