/*
 * Abstract base for Q-Speech project handlers. Subclasses supply export, import, parsing and
 * default-file writing, and they set ToolDirectory. SetConfigPath lets callers replace the config
 * path.
 */
using System;
using System.IO;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Project;

namespace Mp3Like.Project
{
	internal abstract class AbstractProjectQSpeech : IImportExportFile
	{
		public string ConfigPath { get; protected set; }

		public string ToolDirectory { get; protected set; }

		public abstract ExportProjectResult Export(ProjectConfig config, string filePath);

		public abstract bool Parser(string filePath, out string errorMsg);

		public abstract bool Import(string path);

		protected abstract void WriteDefaultFile(string filePath, string toolPath);

		/// <summary>
		/// Returns true when no line read has text, which includes a zero-length file. A line of
		/// spaces counts as text. Any exception, such as a missing file, gives false.
		/// </summary>
		protected bool IsEmptyFile(string filePath)
		{
			try
			{
				StreamReader streamReader = new StreamReader(filePath);
				bool flag = true;
				while (!streamReader.EndOfStream)
				{
					if (!string.IsNullOrEmpty(streamReader.ReadLine()))
					{
						flag = false;
						break;
					}
				}
				streamReader.Close();
				return flag;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void SetConfigPath(string path)
		{
			ConfigPath = path;
		}

		public abstract void SetProjectDirectory(string path);
	}

}
