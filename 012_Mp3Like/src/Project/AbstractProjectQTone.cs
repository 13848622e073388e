/*
 * Abstract base for Q-Tone project handlers with the same contract as the Q-Speech base.
 * Subclasses supply export, import, parsing and default-file writing, and only the class hierarchy
 * can set ConfigPath and ToolDirectory. The one outside way to change a path is SetConfigPath,
 * which is virtual here so a subclass can extend it.
 */
using System;
using System.IO;
using Quaneno.Mp3Like.Core;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;

namespace Mp3Like.Project
{
    internal abstract class AbstractProjectQTone : IImportExportFile
    {
        public string ConfigPath { get; protected set; }
        public string ToolDirectory { get; protected set; }

        public abstract ExportProjectResult Export(ProjectConfig config, string filePath);

        public abstract bool Import(string path);

        protected abstract void WriteDefaultFile(string filePath, string toolPath);

        public abstract bool Parser(string filePath, out string errorMsg);

        /// <summary>
        /// Reading stops at the first line that has text, and a line holding only whitespace counts
        /// as text. Any exception returns false, so a false result does not prove the file has
        /// content.
        /// </summary>
        protected bool IsEmptyFile(string filePath)
        {
            try
            {
                StreamReader sr = new StreamReader(filePath);
                bool isEmpty = true;
                while (sr.EndOfStream == false)
                {
                    string text = sr.ReadLine();
                    if (string.IsNullOrEmpty(text) == false)
                    {
                        isEmpty = false;
                        break;
                    }
                }

                sr.Close();
                return isEmpty;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can act on a new config path as well as storing it.
        /// </summary>
        public virtual void SetConfigPath(string path)
        {
            this.ConfigPath = path;
        }


        public abstract void SetProjectDirectory(string path);
    }

}
