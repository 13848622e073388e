/*
 * Snapshots a file's path, last write time and MD5 hash together with a source object and
 * parameters. Snapshots can be compared by path and parameters alone, or also by time and hash.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Quaneno.QSpeech.Core
{
	public class ResourceInformation<T>
	{
		internal string FilePath { get; }

		internal DateTime LastWriteTime { get; }

		internal string Hash { get; }

		public T Source { get; internal set; }

		internal object[] Parameters { get; }

		internal ResourceInformation(string filePath, T source, params object[] parameters)
		{
			FilePath = filePath;
			LastWriteTime = File.GetLastWriteTime(filePath);
			using (FileStream stream = File.OpenRead(filePath))
			{
				using MD5 md5 = MD5.Create();
				// Hash bytes become two-digit uppercase hex joined by dashes; for example, bytes
				// 10 and 255 give "0A-FF".
				Hash = string.Join("-", from item in md5.ComputeHash(stream)
					select $"{item:X2}");
			}
			Source = source;
			Parameters = parameters;
		}

		internal bool Compare(ResourceInformation<T> information, bool complete = true)
		{
			// A mismatched parameter count fails before the element loop runs, so the index always
			// stays in range.
			bool matches = FilePath == information.FilePath && information.Parameters.Length == Parameters.Length && (!complete || (LastWriteTime == information.LastWriteTime && Hash == information.Hash));
			if (!matches)
			{
				return matches;
			}
			for (int i = 0; i < Parameters.Length; i++)
			{
				if (!Parameters[i].Equals(information.Parameters[i]))
				{
					return false;
				}
			}
			return true;
		}
	}
}
