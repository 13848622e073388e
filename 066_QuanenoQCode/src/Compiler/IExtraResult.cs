/*
 * An extra build result that can present itself as text.
 */
namespace Quaneno.QCode.Compiler
{
	public interface IExtraResult {
		string Text { get; }
	}
}
