using System;

namespace Quaneno.QCode.Compiler
{
	/// <summary>
	/// ProgressHandler.
	/// </summary>
	/// <param name="progress">Progress</param>
	/// <param name="message">Progress message</param>
	public delegate void ProgressHandler(int progress, string message);
}
