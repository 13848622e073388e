/*
 * Event data carrying a message of any type and a flag marking it as an error, which is true by
 * default.
 */
using System;

namespace Quaneno.QSpeech.Core
{
	public class MessageEventArgs<T> : EventArgs
	{
		public bool IsErrorMessage { get; } = true;


		public T Message { get; private set; }

		public MessageEventArgs(T message, bool isErrorMessage = true)
		{
			Message = message;
			IsErrorMessage = isErrorMessage;
		}
	}
}
