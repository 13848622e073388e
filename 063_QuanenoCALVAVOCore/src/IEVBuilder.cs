/*
 * Declares a builder that writes a CALVAVOProject to a stream and returns a string.
 */
using System.IO;

namespace Quaneno.CALVAVO.Core
{
	internal interface IEVBuilder
	{
		string Build(Stream outStream, CALVAVOProject project);
	}
}
