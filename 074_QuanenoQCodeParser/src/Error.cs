using Quaneno.CodeDom;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Util.Message;

namespace Quaneno.QCode.Parser
{
	/// <summary>
	///		Description error.
	/// </summary>
	public class Error
	{
		/// <summary>
		/// Used by ErrorHandler.AddError(string, CodeObject), which sets Description and Task
		/// directly. ErrorNumber stays 0 because no message lookup happens.
		/// </summary>
		internal Error() { }

		#region Constructors

		/// <summary>
		/// Initialize a new instance of <see cref="Error"/>.
		/// </summary>
		/// <param name="code">Error code.</param>
		/// <param name="quotes">Quotes</param>
		public Error(int code, params object[] quotes)
		{
			ErrorNumber = code;
			var messageItem = MessageService.GetMessage(ErrorNumber);
			// The message text is a format string. If it refers to more placeholders than there
			// are quotes, string.Format throws a FormatException.
			Description = string.Format(messageItem.Value, quotes);
			Task = messageItem.Task;
            
		}

		#endregion

		#region Methods

		#endregion

		#region Properties

		/// <summary>
		/// Get or set start location.
		/// </summary>
		public CodeLocation StartLocation { get; set; }

		/// <summary>
		/// Get or set end location.
		/// </summary>
		public CodeLocation EndLocation { get; set; }

		/// <summary>
		/// Get description.
		/// </summary>
		public string Description { get; internal set; } = string.Empty;

		/// <summary>
		/// Get task.
		/// </summary>
		public TaskType Task { get; internal set; }

		/// <summary>
		/// Get Error Code.
		/// </summary>
		public int ErrorNumber { get; }

		#endregion

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Null-conditional access lets an error without locations still print, with empty
			// coordinates, for example "([,]-[,])".
			return $"([{StartLocation?.Line},{StartLocation?.Column}]-[{EndLocation?.Line},{EndLocation?.Column}]) \"{Description}\"";
		}
	}
}
