/*
 * File-system operations, each returning a bool for success, done in-process or relayed to a
 * worker process.
 */
namespace Quaneno.AdminProxy
{
	public interface ICommandProxy
	{
		bool CopyDirectory(string sourceDir, string destinationDir, bool recursive);
		bool CopyFile(string src, string dest);
		bool CreateDirectory(string path);
		bool DeleteDirectory(string path, bool recursive);
		bool DeleteFile(string path);
	}
}
