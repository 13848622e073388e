/*
 * File helpers: encrypt and decrypt through Cryptor using temp files, delete files quietly, and
 * build names for temporary WAV output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Mp3Like.Core.Utils
{
    public class FileUtility
    {
        public static void DecryptFile(string filePath, out string decriptFilePath)
        {
            // The decrypted copy goes to a new temp file, whose path the caller receives and must
            // clean up.
            decriptFilePath = Path.GetTempFileName();
            Cryptor.DecryptFile(filePath, decriptFilePath);
        }

        public static void EncryptFile(string filePath)
        {
            var tmpFilePath = Path.GetTempFileName();
            // Encrypts into a temp file and then replaces the original. If DeleteFile silently
            // fails to remove it, File.Move throws because the target still exists.
            Cryptor.EncryptFile(filePath, tmpFilePath);
            DeleteFile(filePath);
            File.Move(tmpFilePath, filePath);
        }

        public static void DeleteFiles(List<string> files)
        {
            try
            {
                // DeleteFile catches its own errors, so every file in the list is attempted.
                foreach (var file in files)
                {
                    DeleteFile(file);
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        public static void DeleteFile(string file)
        {
            try
            {
                // A missing file or a null path is skipped, because File.Exists returns false for
                // both.
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }


        public static string GetOutputAudioFilePath(int count, string srcFilePath, string dirPath)
        {
            // dirPath is joined by plain concatenation, so it needs a trailing separator. With
            // count 2, "in/song.mp3" and "tmp/" the result is "tmp/song_tmp2.wav"; without the
            // slash it would be "tmpsong_tmp2.wav".
            var ret = $"{dirPath}{Path.GetFileNameWithoutExtension(srcFilePath)}_tmp{count}.wav";
            return ret;
        }
    }
}
