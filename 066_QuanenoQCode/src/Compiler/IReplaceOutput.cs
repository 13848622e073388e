/*
 * Offers interchangeable strategies for replacing a generated output file: ignoring the request,
 * refusing to overwrite an existing file after moving it to a backup, recording the request in
 * memory, or writing the file directly. Callers invoke RemoveFile and ReplaceWithText through
 * IReplaceOutput without knowing which strategy is in place.
 */
using System.IO;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Discards the file name and does nothing on either call.
    /// </summary>
    internal class NullReplaceOutput : IReplaceOutput
    {
        public NullReplaceOutput(string filename)
        {
        }

        public void RemoveFile()
        {
        }

        public void ReplaceWithText(string text)
        {
        }
    }

    internal class PreventOverwriteOutput : IReplaceOutput
    {
        private readonly string filename;

        public PreventOverwriteOutput(string filename)
        {
            this.filename = filename;
        }

        public void RemoveFile()
        {
            if (!File.Exists(filename)) return;

            // The backup sits beside the original, e.g. "out.asm" becomes "out.asm~qc.bak".
            var backFileName = $"{filename}~qc.bak";
            BackupFile(filename, backFileName);

            // A failed backup move throws, so the file is normally gone by this point.
            if (!System.IO.File.Exists(filename)) 
              return;

            System.IO.File.Delete(filename);
        }

        private void BackupFile(string filename, string backFileName)
        {
            // File.Move fails if the destination exists, so any older backup is deleted first.
            if (File.Exists(backFileName)) File.Delete(backFileName);
            File.Move(filename, backFileName);
        }

        public void ReplaceWithText(string text)
        {
            // An existing file is never overwritten; only after RemoveFile has moved it aside does
            // this write.
            if (File.Exists(filename))
            {
                return;
            }

            File.WriteAllText(filename, text);
        }
    }

    internal class ReplaceOutputBuffer : IReplaceOutput
    {
        public bool Deleted;
        public string Text;

        public void RemoveFile()
        {
            Deleted = true;
        }

        public void ReplaceWithText(string text)
        {
            Text = text;
        }
    }

    internal class ReplaceOutputFile : IReplaceOutput
    {
        private readonly string filename;

        public ReplaceOutputFile(string filename)
        {
            this.filename = filename;
        }

        /// <summary>
        /// File.Delete does not throw when the file is already missing.
        /// </summary>
        public void RemoveFile()
        {
            File.Delete(filename);
        }

        public void ReplaceWithText(string text)
        {
            // 파일이 기존 파일과 내용이 100% 동일하다면 생성 생략
            if (System.IO.File.Exists(filename))
            {
                var original = System.IO.File.ReadAllText(filename);
                if (text == original)
                    return;
            }

            System.IO.File.WriteAllText(filename, text);
        }
    }
}
