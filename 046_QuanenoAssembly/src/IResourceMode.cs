using System.Linq;

namespace Quaneno.Assembly {
	/// <summary>
	/// Can translate the text to your locale.
	/// Translate text from the language of the development to the language of the localization
	/// </summary>
	public interface IResourceMode {
		/// <summary>
		/// Just replace text's words.
		/// </summary>
		/// <param name="text"></param>
		/// <returns>return the text translated</returns>
		string Replace(string text);

		/// <summary>
		/// Just replace translated text back to development language.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		string InvertReplace(string text);
	}
}
