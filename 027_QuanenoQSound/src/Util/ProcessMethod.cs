/*
 * Runs external helper programs as hidden child processes and treats any text on the first line of
 * their standard output as an error. Each Excute_ method quotes its arguments, starts the tool and
 * reads one line. If that line is non-empty it throws it as an exception; otherwise it waits for
 * the process to exit and returns true. Excute instead starts a path with the default start
 * settings and waits for it to finish.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Quaneno.QSound.Util
{
    class ProcessMethod
    {
        /// <summary>
        /// These are bare file names, so the operating system's usual program search decides which
        /// executable runs.
        /// </summary>
        private const string MP3_WAV_DECODER = "MP3Decode.exe";
        private const string SOUND_DECODER = "SoundDecoder.exe";
        private const string COMPRESSOR = "NY_Comp.exe";

        /// <summary>
        /// Standard output is redirected so the first line can be read; standard error is not
        /// captured.
        /// </summary>
        private static ProcessStartInfo CreateStartInfo()
        {
            return new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = false
            };
        }

        public static bool Excute_COMPRESSOR(string sourcePath, string destinationPath, Collection.CompressorItem item)
        {
            var process = new Process {StartInfo = CreateStartInfo()};
            process.StartInfo.FileName = COMPRESSOR;
            // The mode goes out one above its enum value and the compress level one below. Mode
            // value 0 with Compress 5 yields "1" and "4" after the two quoted paths.
            string args = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"", sourcePath, destinationPath, (int)item.Mode + 1, item.Compress-1);
            process.StartInfo.Arguments = args;
            process.Start();
            using (StreamReader reader = process.StandardOutput)
            {
                // Only the first line is read. A tool that prints nothing, or an empty first line,
                // counts as success even if later lines follow.
                var output = reader.ReadLine();
                if(!string.IsNullOrEmpty(output))
                {
                    throw new Exception(output);
                }
            }

            process.WaitForExit();

            // Reached only when no error line was seen, so the method never returns false.
            return true;
        }

        public static bool Excute_MP3_WAV_DECODER(string sourcePath, string destinationPath)
        {
            var process = new Process {StartInfo = CreateStartInfo()};
            process.StartInfo.FileName = MP3_WAV_DECODER;
            string args = string.Format("\"{0}\" \"{1}\"", sourcePath, destinationPath);
            process.StartInfo.Arguments = args;
            process.Start();
            using (StreamReader reader = process.StandardOutput)
            {
                var output = reader.ReadLine();
                if(!string.IsNullOrEmpty(output))
                {
                    throw new Exception(output);
                }
            }

            process.WaitForExit();

            return true;
        }

        public static bool Excute_Sound_DECODER(string sourcePath, string destinationPath, object paremeter, string configurePath)
        {
            try
            {
                var process = new Process {StartInfo = CreateStartInfo()};
                process.StartInfo.FileName = SOUND_DECODER;
                // paremeter is formatted through its ToString and quoted like the paths.
                string args = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"", sourcePath, destinationPath, paremeter, configurePath);
                process.StartInfo.Arguments = args;
                process.Start();
                using (StreamReader reader = process.StandardOutput)
                {
                    var output = reader.ReadLine();
                    if(!string.IsNullOrEmpty(output))
                    {
                        throw new Exception(output);
                    }
                }

                process.WaitForExit();

                return true;
            }
            catch (Exception e)
            {
                // Start failures and tool error lines are rethrown here with the same message.
                throw new Exception(e.Message, e);
            }
        }

        public static void Excute(string path)
        {
            // Process.Start can return null when it starts no new process, and then there is
            // nothing to wait for.
            var process = Process.Start(path);
            if(process != null)
            {
                process.WaitForExit();
                process.Dispose();
            }
        }
    }
}
