/*
 * Log sink that discards its text, used when a proxy constructor receives no log.
 */
namespace Quaneno.AdminProxy
{
	internal class NullLogOutput : ILogOutput
	{
		public void Write(string text)
		{}
	}
}
