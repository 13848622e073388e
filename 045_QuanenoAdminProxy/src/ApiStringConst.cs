/*
 * Command names that PipeCommandProxy puts on the first line of each message it writes to the
 * worker pipe.
 */
namespace Quaneno.AdminProxy
{
	/// <summary>
	/// Api string constant.
	/// </summary>
	public static class ApiStringConst
	{
		public const string BYE = "bye";
		public const string COPY_DIR = "copy-dir";
		public const string COPY_FILE = "copyfile";
		public const string CREATE_DIR = "create-dir";
		public const string DELETE_FILE = "delete-file";
		public const string DELETE_DIR = "delete-dir";
	}
}
