/*
 * Provides static file helpers: creating an empty file and its folder, writing bytes with a retry
 * loop and then deleting a ".bak" sibling, reading a whole file, and computing an additive 32-bit
 * checksum. TryWriteFile hands the bytes to WriteFileWaitTime, which keeps calling WriteFile until
 * it succeeds or IsTimeOut reports that the budget is spent.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Quaneno.Gui.UpdateableResource.Utils
{
    public class FileUtility
    {
        /// <summary>
        /// Retry budget for WriteFileWaitTime, in milliseconds. IsTimeOut converts it to ticks, so
        /// 1000 ms is 10,000,000 ticks: a start of 0 and an end of 10,000,000 counts as timed out.
        /// </summary>
        private static readonly long FileWaitTimeOut = 1000;
        private static readonly string BakFileExtenstion = ".bak";
        /// <summary>
        /// Returns true when the file exists on return, whether it was created here or was already
        /// there; an existing file is left untouched. A null or empty path, or any exception from
        /// the directory or file calls, gives false.
        /// </summary>
        public static bool TryCreateFile(string path)
        {
            try
            {
                string filePath = path;
                if (string.IsNullOrEmpty(filePath))
                {
                    return false;
                }

                string directory = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                if (!File.Exists(filePath))
                {
                    var file = File.Create(filePath);
                    file.Dispose();
                    return true;
                }
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }

        }

        /// <summary>
        /// Bytes are written only when the target already exists; a missing target skips the write
        /// and counts as success. After that the ".bak" sibling from GetBakFilePath is deleted if
        /// present. Any exception gives false.
        /// </summary>
        public static async Task<bool> TryWriteFile(string path, byte[] data)
        {
            try

            {

                string _filePath = path;
                string _bakFilePath = GetBakFilePath(path);
                bool result = true;
                result = File.Exists(_filePath) ? await WriteFileWaitTime(_filePath, data) : true;
                if (!result)
                {
                    return false;
                }

                if (File.Exists(_bakFilePath))
                {
                    File.Delete(_bakFilePath);
                }
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }

        }


        /// <summary>
        /// Waits about 1 ms between attempts, so a file held open elsewhere is retried until it is
        /// released or one second has passed, measured with DateTime.Now ticks.
        /// </summary>
        private static async Task<bool> WriteFileWaitTime(string path, byte[] data)
        {
            long startTime = DateTime.Now.Ticks;
            while (!await WriteFile(path, data))
            {
                if (IsTimeOut(startTime, DateTime.Now.Ticks))
                {
                    return false;
                }
                await Task.Delay(1);
            }
            return true;

        }

        /// <summary>
        /// Runs delete-then-write on a task-pool task. The flag is set inside the lambda and read
        /// only after the task is awaited. A locked or failing write becomes false instead of an
        /// exception.
        /// </summary>
        private static async Task<bool> WriteFile(string path, byte[] data)
        {
            bool result = false;
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    string filePath = path;
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);

                    }
                    File.WriteAllBytes(filePath, data);
                    result = true;

                }
                catch (Exception ex)
                {
                    result = false;
                }
            });
            return result;
        }

        private static bool IsTimeOut(long startTime, long endTime)
        {
            long differenceValue = endTime - startTime;
            return differenceValue >= TimeSpan.FromMilliseconds(FileWaitTimeOut).Ticks;
        }
        public static string GetBakFilePath(string filePath) => $"{filePath}{BakFileExtenstion}";

        public static byte[] ReadFileData(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            return File.ReadAllBytes(path);

        }

        public static uint? GetChecksum(string path)
        {
            var buffer = ReadFileData(path);
            return GetChecksum(buffer);
        }

        /// <summary>
        /// Sums the buffer as 32-bit words in BitConverter's host byte order; null or empty input
        /// gives null. Example on a little-endian host: bytes 01 02 03 04 05 give 0x04030201 + 0x05
        /// = 0x04030206. Additions wrap past 0xFFFFFFFF.
        /// </summary>
        public static uint? GetChecksum(byte[] buffer)
        {
            if ((buffer?.Any() ?? false) == false)
            {
                return null;
            }
            uint chksum = 0;
            for (int i = 0; i < buffer.Length; i += 4)
            {
                uint temp = 0;

                // A short tail is zero-padded: three bytes are read as a word with a zero high
                // byte, two as a 16-bit value, and one as a plain byte.
                if (i + 4 <= buffer.Length)
                {
                    temp = BitConverter.ToUInt32(buffer, i);
                }
                else if (i + 3 <= buffer.Length)
                {
                    temp = BitConverter.ToUInt32(new byte[] { buffer[i + 0], buffer[i + 1], buffer[i + 2], 0x00 }, 0);
                }
                else if (i + 2 <= buffer.Length)
                {
                    temp = BitConverter.ToUInt16(new byte[] { buffer[i + 0], buffer[i + 1] }, 0);
                }
                else if (i + 1 == buffer.Length)
                {
                    temp = buffer[i + 0];
                }
                chksum += temp;
                chksum = (uint)(chksum % 0x100000000);
            }

            return chksum;
        }
    }
}
