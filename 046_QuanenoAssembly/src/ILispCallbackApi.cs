namespace Quaneno.Assembly {
	/// <summary>
	/// That is for Lisp Extension
	/// </summary>
	internal interface ILispCallbackApi {
		/// <summary>
		/// The line argument ties the message to a source line for the Lisp extension.
		/// </summary>
		void ErrorMessage(int line, string fmt, params object[] objs);
		object EvalSymbol(int line, string name);
	}
}
