/*
 * Loads the updater executable from the test output folder and drives its services by reflection,
 * reaching its types by name. A small FTP server on a loopback port serves a folder listing and
 * package bytes. NewUiService points the updater's static server fields at that port, then builds
 * a UiService over a container with a null logger and a request object. The tests cover the
 * reachability check, the version comparison against the listed packages, and the download worker
 * and unzip step, all run synchronously on the test thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The updater (001_AutoUpdate, AutoUpdate.exe, loaded from bin/): its update check against a
    /// small FTP server on this machine, the download of the newest package and its unpacking.
    /// The updater's windows are WPF and do not run here.
    /// </summary>
    public class AutoUpdateTests
    {
        /// <summary>
        /// Loaded once from the test's base folder. T passes true to GetType, so a missing type
        /// name throws at once instead of returning null.
        /// </summary>
        private static readonly System.Reflection.Assembly Exe =
            System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoUpdate.exe"));

        private static Type T(string name) => Exe.GetType("AutoUpdate." + name, true);

        /// <summary>
        /// The updater's UiService with the server setting (FtpServer, FtpIntranetServer) at localhost:port.
        /// </summary>
        private static object NewUiService(int port)
        {
            var uiType = T("Service.UiService");
            foreach (var name in new[] { "FtpDomainName", "FtpIp" })
            {
                // Both static fields get localhost and the port. They stay set after the test, and
                // each later call overwrites them before building its service.
                uiType.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "localhost:" + port);
            }
            // Passing true lets Activator use a non-public parameterless constructor.
            var container = Activator.CreateInstance(T("Service.ServiceContainer"), true);
            container.GetType().GetProperty("Log").SetValue(container, Activator.CreateInstance(T("Service.NullLogger")));
            container.GetType().GetProperty("FtpResuest").SetValue(container, Activator.CreateInstance(T("Service.FtpRequest"), true));
            return Activator.CreateInstance(uiType, BindingFlags.Public | BindingFlags.Instance, null, new[] { container }, null);
        }

        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method).Invoke(target, args);

        /// <summary>HasNewVersion for the -t string of the installed program; found gets the server's package.</summary>
        private static bool HasNewVersion(object ui, string appString, List<object> found)
        {
            // args[1] is the out parameter; Invoke writes the parsed AppInfo back into the array,
            // and HasNewVersion is then called with it.
            var args = new object[] { appString, null };
            Assert.True((bool)T("Model.AppInfoParser").GetMethod("TryParseFromString").Invoke(null, args));
            var app = Expression.Parameter(T("Model.AppInfo"));
            var connect = Expression.Parameter(T("Model.FtpConnectInfo"));
            // The callback must be an Action over the updater's own AppInfo and FtpConnectInfo
            // types, which this code can name only at run time. So an expression tree builds one
            // that adds the AppInfo to found and ignores the connection.
            var action = Expression.Lambda(typeof(Action<,>).MakeGenericType(app.Type, connect.Type),
                Expression.Call(Expression.Constant(found), "Add", null, app), app, connect).Compile();
            return (bool)Call(ui, "HasNewVersion", args[1], action);
        }

        [Fact]
        public void StartUpCheck_FindsNewestPackage_DownloadsAndUnzipsIt()
        {
            var dir = Path.Combine(Path.GetTempPath(), "autoupdate-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The bytes start with "MZ" like an executable; they only have to survive zip and
            // unzip.
            var installer = Encoding.ASCII.GetBytes("MZ setup");
            var package = Path.Combine(dir, "made.zip");
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddEntry("Q-Light 1.80.exe", installer);
                zip.Save(package);
            }

            // The listing has an older and a newer package of one name and one of another name;
            // only the newer package has content to fetch.
            using (var server = new FtpServer("/DownLoad/Software/", "Q-Light 1.79.zip", "Q-Light 1.80.zip", "Other 9.00.zip"))
            {
                server.Files["/DownLoad/Software/Q-Light 1.80.zip"] = File.ReadAllBytes(package);
                var ui = NewUiService(server.Port);
                Assert.True((bool)Call(ui, "CheckFtpServer"));

                var found = new List<object>();
                // The installed 1.76 is older than both listed versions, and the package handed
                // back must be the newest, 1.80, not 1.79.
                Assert.True(HasNewVersion(ui, "Q-Light 1.76 [Build 230823.00]", found));
                var ftpApp = found[0];
                Assert.Equal("Q-Light 1.80.zip", ftpApp.GetType().GetProperty("ExeName").GetValue(ftpApp));

                // The download worker as UiService.DownloadFile runs it, then the unpacking of RunInstall.
                var connect = Activator.CreateInstance(T("Model.FtpConnectInfo"));
                // The worker gets the folder URL and the package's AppInfo, and saves to FilePath.
                connect.GetType().GetProperty("Address").SetValue(connect, "ftp://localhost:" + server.Port + "/DownLoad/Software/");
                var download = Activator.CreateInstance(T("Model.DownloadFileInfo"));
                var saveAs = Path.Combine(dir, "Downloads", "Q-Light 1.80.zip");
                Directory.CreateDirectory(Path.GetDirectoryName(saveAs));
                download.GetType().GetProperty("AppInfo").SetValue(download, ftpApp);
                download.GetType().GetProperty("FtpInfo").SetValue(download, connect);
                download.GetType().GetProperty("FilePath").SetValue(download, saveAs);
                var work = new DoWorkEventArgs(download);
                var worker = new BackgroundWorker { WorkerReportsProgress = true };
                // DoWork is called directly on this thread with a worker that is never started, so
                // its result is in work.Result when the call returns.
                Call(Activator.CreateInstance(T("Service.FtpRequest"), true), "DownloadFileBackground_DoWork", worker, work);
                Assert.Equal(true, work.Result);

                var unzip = T("Service.ZipFile").GetMethod("UnZip");
                // The package unpacks into its own folder, so the executable appears beside the
                // zip.
                Assert.Equal(true, unzip.Invoke(null, new object[] { saveAs, Path.GetDirectoryName(saveAs), null }));
                Assert.Equal(installer, File.ReadAllBytes(Path.Combine(dir, "Downloads", "Q-Light 1.80.exe")));

                // Reflection wraps the updater's exception in TargetInvocationException, so the
                // message is read from InnerException.
                var missing = Assert.Throws<TargetInvocationException>(() =>
                    unzip.Invoke(null, new object[] { Path.Combine(dir, "none.zip"), dir, null }));
                Assert.StartsWith("Zip file not exists", missing.InnerException.Message);
            }
        }

        /// <summary>
        /// The server lists 1.80 and 1.79. The same version with a build tag is no update. A Beta
        /// of 1.80 counts as older. A lower-case name with a three-part 1.79 version still matches.
        /// 2.00 is above every listed version, and another name matches no package.
        /// </summary>
        [Theory]
        [InlineData("Q-Light 1.80 [Build 250101.00]", false)]
        [InlineData("Q-Light 1.80 Beta [Build: 250101.00]", true)]
        [InlineData("q-light 1.79.240328", true)]
        [InlineData("Q-Light 2.00", false)]
        [InlineData("Q-Sound 1.00", false)]
        public void HasNewVersion_ComparesInstalledWithServer(string installed, bool expected)
        {
            using (var server = new FtpServer("/DownLoad/Software/", "Q-Light 1.80.zip", "Q-Light 1.79.zip"))
            {
                Assert.Equal(expected, HasNewVersion(NewUiService(server.Port), installed, new List<object>()));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CheckFtpServer_NoServerOrNoFolder_AnswersFalse(bool serverRuns)
        {
            // The only folder is /Other/, so the updater's folder is missing. In the false case
            // the listener is stopped first, so the port refuses connections.
            using (var server = new FtpServer("/Other/"))
            {
                var port = server.Port;
                if (!serverRuns)
                {
                    server.Dispose();
                }
                Assert.False((bool)Call(NewUiService(port), "CheckFtpServer"));
            }
        }

        [Fact]
        public void ServerSettingsShipBesideTheExe()
        {
            // UiService reads FtpServer and FtpIntranetServer, NetEnvironment VlanGateways, from
            // AutoUpdate.exe.config: the servers are this machine.
            var settings = System.Configuration.ConfigurationManager.OpenExeConfiguration(Exe.Location).AppSettings.Settings;

            // OpenExeConfiguration reads the config file beside the loaded executable's Location.
            Assert.Equal("localhost", settings["FtpServer"].Value);
            Assert.Equal("127.0.0.1", settings["FtpIntranetServer"].Value);
            Assert.Equal(string.Empty, settings["VlanGateways"].Value);
        }

        /// <summary>
        /// A small FTP server on localhost: one folder with file names (NLST), files to fetch (SIZE,
        /// RETR), passive mode only.
        /// </summary>
        private sealed class FtpServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which is read back once the listener
            /// starts.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly string folder;
            private readonly string[] names;

            /// <summary>
            /// Keyed by full path and looked up on each command, so entries added after
            /// construction are still served.
            /// </summary>
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

            public int Port { get; }

            public FtpServer(string folder, params string[] names)
            {
                this.folder = folder;
                this.names = names;
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The accept loop runs on a background thread and gives each client its own
                // background thread. Stop in Dispose makes AcceptTcpClient throw SocketException,
                // which ends the loop quietly.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var client = listener.AcceptTcpClient();
                            new Thread(() => Serve(client)) { IsBackground = true }.Start();
                        }
                    }
                    catch (SocketException)
                    {
                    }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Relative paths are joined to cwd, which always ends in "/". For example,
            /// "/DownLoad/Software/" and "a.zip" give "/DownLoad/Software/a.zip".
            /// </summary>
            private static string Resolve(string cwd, string path) => path.StartsWith("/") ? path : cwd + path;

            private void Serve(TcpClient client)
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // Replies end in CRLF and flush at once, so the client sees each reply before
                    // it sends its next command.
                    var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                    // The listener opened by the last PASV, used by the next NLST or RETR and then
                    // closed.
                    TcpListener data = null;
                    var cwd = "/";
                    writer.WriteLine("220 ready");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var space = line.IndexOf(' ');
                        // Commands are matched without regard to case, and the whole rest of the
                        // line is the argument, so file names keep their spaces.
                        var command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                        var arg = space < 0 ? string.Empty : line.Substring(space + 1);
                        byte[] content = null;
                        switch (command)
                        {
                            case "USER": writer.WriteLine("331 password"); break;
                            case "PASS": writer.WriteLine("230 logged in"); break;
                            case "PWD": writer.WriteLine("257 \"" + cwd + "\""); break;
                            case "CWD":
                                // Only the one configured folder can be entered. The trailing
                                // slash is normalised, so the folder matches with or without it.
                                var dir = Resolve(cwd, arg).TrimEnd('/') + "/";
                                if (dir != folder) { writer.WriteLine("550 no such folder"); break; }
                                cwd = dir;
                                writer.WriteLine("250 ok");
                                break;
                            case "PASV":
                                data = new TcpListener(IPAddress.Loopback, 0);
                                data.Start();
                                var port = ((IPEndPoint)data.LocalEndpoint).Port;
                                // The reply gives the port as a high and a low byte. For example,
                                // port 50000 gives 195,80.
                                writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + (port >> 8) + "," + (port & 255) + ")");
                                break;
                            case "NLST":
                                if (Resolve(cwd, arg).TrimEnd('/') + "/" != folder) { writer.WriteLine("550 no such folder"); break; }
                                // NLST lists every name given to the constructor, even one with no
                                // entry in Files, one per CRLF line.
                                content = Encoding.ASCII.GetBytes(string.Join("\r\n", names) + "\r\n");
                                break;
                            case "SIZE":
                            case "RETR":
                                if (!Files.TryGetValue(Resolve(cwd, arg), out content)) { writer.WriteLine("550 no such file"); break; }
                                // SIZE answers on the control connection and clears content, so
                                // nothing is sent over a data connection.
                                if (command == "SIZE") { writer.WriteLine("213 " + content.Length); content = null; }
                                break;
                            case "QUIT": writer.WriteLine("221 bye"); return;
                            // Any other command is accepted with 200 and does nothing.
                            default: writer.WriteLine("200 ok"); break;
                        }
                        // Data is sent only after a PASV; without one the content is dropped and
                        // no 150 or 226 is written. Closing the connection marks the end of the
                        // data, and stopping the listener makes each PASV serve one transfer.
                        if (content != null && data != null)
                        {
                            writer.WriteLine("150 sending");
                            using (var connection = data.AcceptTcpClient())
                            {
                                connection.GetStream().Write(content, 0, content.Length);
                            }
                            data.Stop();
                            data = null;
                            writer.WriteLine("226 done");
                        }
                    }
                }
            }

            /// <summary>
            /// Stops only the accept listener; sessions already running go on until their clients
            /// close.
            /// </summary>
            public void Dispose() => listener.Stop();
        }
    }
}
