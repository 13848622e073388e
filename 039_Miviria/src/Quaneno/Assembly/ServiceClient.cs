/*
 * Runs a program through a separate service process over a named pipe. The arguments go out as a
 * line-based script, and the exit code comes back as text. ExecuteOnPipeService builds the pipe
 * name from "--pipe" values. Execute then connects, starting ZENNONIX.Service.exe if the first
 * attempt times out, and writes chdir, prog, one cmdadd per argument, and run. It echoes
 * "message:" lines to the console until a "return N" line supplies the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Quaneno.Assembly
{
    public class ServiceClient
    {
        private readonly string _program_name;
        private string _pipe_name;

        public ServiceClient(string program_name, string pipe_name)
        {
            _pipe_name = pipe_name;
            _program_name = program_name;
        }

        /// <summary>
        /// Returns true only when "--pipe" has a following value, so {"--pipe"} alone gives false.
        /// </summary>
        public static bool ContainsPipeArg(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--pipe" && i + 1 < args.Length)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Every "--pipe" value is appended to the "zennonix_" prefix and removed from the forwarded
        /// arguments; all other arguments keep their order.
        /// </summary>
        public static int ExecuteOnPipeService(string program_name, string[] args)
        {
            List<string> args1 = new List<string>();
            // For example, args {"--pipe","a","x"} give pipe name "zennonix_a" and forward only
            // {"x"}.
            string pipeName = "zennonix_";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--pipe")
                {
                    i++;
                    pipeName += args[i];
                }
                else
                {
                    args1.Add(args[i]);
                }
            }

            ServiceClient client = new ServiceClient(program_name, pipeName);
            return client.Execute(args1.ToArray());
        }

        public int Execute(string[] args)
        {
            // "." names the local machine, so the service must be running on this computer.
            NamedPipeClientStream pipe_client = new NamedPipeClientStream(".", _pipe_name, PipeDirection.InOut);
            if (!ConnectPipe(pipe_client))
                return 1;

            StreamReader reader = new StreamReader(pipe_client);
            StreamWriter writer = new StreamWriter(pipe_client);
            // Each command is one line; nothing is sent until Flush, because StreamWriter buffers
            // the whole script.
            writer.WriteLine($"chdir " + Environment.CurrentDirectory);
            writer.WriteLine($"prog " + _program_name);
            foreach (string arg in args)
                writer.WriteLine($"cmdadd " + arg);
            writer.WriteLine("run");
            writer.Flush();

            Regex reReturn = new Regex("return (\\-?\\d+)");
            Regex reMessage = new Regex("message:(.*)");

            // Lines are read until one matches "return" followed by an optionally negative
            // integer; for example, "return -2" yields -2. A closed pipe gives a null line and
            // yields 1, the same code as a failed connect. Lines matching neither pattern are
            // ignored.
            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                    return 1;

                Match m;

                m = reReturn.Match(line);
                if (m.Success)
                {
                    return Int32.Parse(m.Groups[1].Value);
                }

                m = reMessage.Match(line);
                if (m.Success)
                {
                    Console.WriteLine(m.Groups[1].Value);
                }
            }
        }

        /// <summary>
        /// If the first 500 ms attempt times out, the service is started and the connection retried
        /// for 3000 ms. Any other exception, or a failed retry, prints the error and returns false;
        /// the service is started only on that first timeout.
        /// </summary>
        private bool ConnectPipe(NamedPipeClientStream pipe_client)
        {
            try
            {
                pipe_client.Connect(500);
                return true;
            }
            catch (TimeoutException)
            {
                StartService();
                try
                {
                    pipe_client.Connect(3000);
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine("start server.");
                    Console.WriteLine("connect to pipe server with exception: " + e.Message);
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("connect to pipe server with exception: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The executable is expected beside the executing assembly, whose CodeBase URI is turned
        /// into a local path, and it receives the pipe name as its argument.
        /// </summary>
        private void StartService()
        {
            Uri u = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            System.Diagnostics.ProcessStartInfo procStartInfo = new System.Diagnostics.ProcessStartInfo(Path.Combine(Path.GetDirectoryName(u.LocalPath), "ZENNONIX.Service.exe"));
            procStartInfo.Arguments = _pipe_name;
            procStartInfo.UseShellExecute = true;
            System.Diagnostics.Process.Start(procStartInfo);
        }
    }
}
