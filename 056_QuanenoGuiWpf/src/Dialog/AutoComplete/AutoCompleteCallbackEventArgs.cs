/*
 * Carries one accepted completion: the typed fragment being replaced, the text that replaces it,
 * and where the cursor lands within that text.
 */
using System;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
	public class AutoCompleteCallbackEventArgs : EventArgs
	{
		public string CurrentText { get; private set; }

		public string ReplacedText { get; private set; }

		public int CursorPosition { get; private set; }

		public AutoCompleteCallbackEventArgs(string currentText, string replacedText, int cursorPosition)
		{
			CurrentText = currentText;
			ReplacedText = replacedText;
			CursorPosition = cursorPosition;
		}
	}
}
