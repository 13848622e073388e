/*
 * Binds the shared NY1 step reader and writer to the NY1AAStep type.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffNY1AAStep : AbstractQuanenoRiffNY1Step<NY1AAStep>
	{
		public QuanenoRiffNY1AAStep(NY1AAStep step) : base(step) { }
		public QuanenoRiffNY1AAStep(BinaryReader reader) : base(reader) { }
	}
}
