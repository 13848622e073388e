/*
 * Sink for the diagnostic text lines that the proxies write.
 */
namespace Quaneno.AdminProxy
{
	public interface ILogOutput
	{
		void Write(string text);
	}
}
