using Quaneno.CodeDom;

using System.Runtime.Serialization.Formatters.Binary;

namespace Quaneno.QCode.Parser
{
	/// <summary>
	/// Describes methods for Edit Command comment.
	/// </summary>
	internal static class CommentService
	{
		#region Fields

		/// <summary>
		/// A single static collection shared by every caller for the life of the process. Nothing
		/// here ever clears it.
		/// </summary>
		private static CodeStatementCollection commentStatements = new CodeStatementCollection();

		#endregion

		#region Methods
		#endregion

		#region Properties

		/// <summary>
		/// Get comment sttatement collection.
		/// </summary>
		public static CodeStatementCollection CommentStatements
		{
			get
			{
				return commentStatements;
			}
		}

		#endregion
	}
}
