using System;
using System.IO;

namespace Quaneno.AdminProxy
{
	/// <summary>
	/// Local file operations with no elevation; each method returns true on success and lets
	/// exceptions such as UnauthorizedAccessException reach the caller.
	/// </summary>
	public class NormalProxy : ICommandProxy
	{
		public bool CopyDirectory(string sourceDir, string destinationDir, bool recursive)
		{
			// Get information about the source directory
			var dir = new DirectoryInfo(sourceDir);

			// Check if the source directory exists
			if (!dir.Exists)
				throw new DirectoryNotFoundException("Source directory not found: " + dir.FullName);

			// Cache directories before we start copying
			DirectoryInfo[] dirs = dir.GetDirectories();

			// Create the destination directory
			Directory.CreateDirectory(destinationDir);

			// Get the files in the source directory and copy to the destination directory
			foreach (FileInfo file in dir.GetFiles())
			{
				string targetFilePath = Path.Combine(destinationDir, file.Name);
				// CopyTo without overwrite throws IOException if the target file already exists,
				// unlike CopyFile below which overwrites.
				file.CopyTo(targetFilePath);
			}

			// If recursive and copying subdirectories, recursively call this method
			if (recursive)
			{
				// Uses the list cached before the destination was created, so a destination inside
				// the source is not copied into itself.
				foreach (DirectoryInfo subDir in dirs)
				{
					string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
					CopyDirectory(subDir.FullName, newDestinationDir, true);
				}
			}

			return true;
		}

		public bool CopyFile(string src, string dest)
		{
			// Overwrites an existing destination file.
			File.Copy(src, dest, true);
			return true;
		}

		public bool CreateDirectory(string path)
		{
			Directory.CreateDirectory(path);
			return true;
		}

		public bool DeleteDirectory(string path, bool recursive)
		{
			Directory.Delete(path, recursive);
			return true;
		}

		public bool DeleteFile(string path)
		{
			File.Delete(path);
			return true;
		}
	}
}
