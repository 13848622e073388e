/*
 * Handles the config-upgrade command. It generates a hardware ID, then takes one of two paths
 * depending on how today's date compares with a fixed cutoff. One path renews an unlock token from
 * the saved server settings. The other migrates the old local config file and requests an unlock
 * over the network. Failures end the work quietly, because messages go to a null log writer and
 * nothing is returned to the caller.
 */
using Miviria.Asm.Common;
using Quaneno.Security;
using System;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Quaneno.Assembly.Cmd {
    class EngineeringModeUpgrade {
        public static void Upgrade() {
            HardwareId.GenerateUid();

            // After the cutoff only the renewal path runs; the old config is migrated only on or
            // before it.
            if (new DateTime(2024, 05, 10).CompareTo(DateTime.Today) < 0) {
                RenewUnlockToken(ConfigModel.LoadFromAppData());
                return;
            }


            UpgradeOldConfig();
        }

        private static void UpgradeOldConfig() {
            IUnlockMessageHandler writer = new NullLogWriter();
            try {
                // Loads the saved config, creating one from the old cfg file when none exists.
                ConfigModel model = UpgradeLocalConfig();
                string host = null;
                string host2 = null;
                bool search = false;

                // The saved servers are used only when both addresses are set. Otherwise the hosts
                // come only from the domain-name match below, and without a match nothing happens.
                if (model != null && !string.IsNullOrEmpty(model.ServerAddress) && !string.IsNullOrEmpty(model.FailoverAddress)) {
                    // skip search
                    host = model.ServerAddress;
                    host2 = model.FailoverAddress;
                }
                else {
                    // search
                    string domain = GetDomainName();
                    if (domain == "intranet.example") {
                        host = "172.16.11.201";
                        host2 = "172.16.11.203";
                    }

                    if (host == null) {
                        return;
                    }

                    if (search && !FindHostBoth(writer, host, host2)) {
                        return;
                    }
                }


                if (!RequestUnlockViaNetwork(writer, host, host2)) {
                    return;
                }

                // Auto-renew is switched on only for configs marked for FPGA generation, which
                // includes those just created from the old cfg file.
                if (model != null && model.GenerateFpga) {
                    SetAutoRenewAsEnable();
                }
            }
            finally {
                if (writer is TextLogWriter) {
                    ((TextLogWriter)writer).Dispose();
                }
            }
        }

        /// <summary>
        /// Needs a saved config with a primary server address. The failover address is passed as
        /// stored and may be empty.
        /// </summary>
        private static void RenewUnlockToken(ConfigModel model) {
            if (model == null) {
                return;
            }
            if (string.IsNullOrEmpty(model.ServerAddress)) {
                return;
            }

            var request = new BlockLocker();
            request.RequestUnlock(model.ServerAddress, model.FailoverAddress, new NullLogWriter());
        }

        /// <summary>
        /// Any failure reading the domain yields an empty string, which matches no known domain.
        /// </summary>
        private static string GetDomainName() {
            try {
                return System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch {
                return "";
            }
        }

        /// <summary>
        /// Starts one DNS lookup per host and waits until either one finishes. It returns true if a
        /// lookup that has finished by then succeeded. A lookup still running at that moment counts
        /// as not found.
        /// </summary>
        static bool FindHostBoth(IUnlockMessageHandler logWriter, string host, string host2) {
            Task<bool> task1 = new Task<bool>(() => {
                return FindHost(logWriter, host);
            });

            Task<bool> task2 = new Task<bool>(() => {
                return FindHost(logWriter, host2);
            });

            task1.Start();
            task2.Start();
            Task.WaitAny(new Task[]{ task1, task2});

            if (task1.Status == TaskStatus.RanToCompletion && task1.Result) {
                return true;
            }

            if (task2.Status == TaskStatus.RanToCompletion && task2.Result) {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Success means DNS returned at least one address, and the first address is logged.
        /// Exceptions are logged and treated as failure.
        /// </summary>
        static bool FindHost(IUnlockMessageHandler logWriter, string host) {
            try {
                var h = Dns.GetHostAddresses(host);
                if (h == null || h.Length == 0) {
                    logWriter.WriteLine($"DNS query {host} fail");
                    return false;
                }

                logWriter.WriteLine($"DNS query {host} = {h[0]}");

                return true;
            }
            catch (Exception ex) {
                logWriter.WriteLine($"DNS query {host} fail; " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Bare host names are expanded to an HTTP URL on port 8732 with a fixed path. Values
        /// already starting with "http" pass through unchanged, and a null failover stays null.
        /// </summary>
        private static bool RequestUnlockViaNetwork(IUnlockMessageHandler logWriter, string host, string host2) {
            var request = new BlockLocker();
            string fullHost = host;
            if (!fullHost.StartsWith("http")) {
                fullHost = "http://" + host + ":8732/NyasmUnlock/";
            }
            string fullHost2 = host2;
            if (fullHost2 != null && !fullHost2.StartsWith("http")) {
                fullHost2 = "http://" + host2 + ":8732/NyasmUnlock/";
            }
            return request.RequestUnlock(fullHost, fullHost2, logWriter);
        }

        /// <summary>
        /// Reloads the config from app data and saves it only when the flag actually changes.
        /// </summary>
        private static void SetAutoRenewAsEnable() {
            ConfigModel model = ConfigModel.LoadFromAppData();
            if (model != null) {
                if (!model.AutoRenew) {
                    model.AutoRenew = true;
                    ConfigModel.SaveToAppData(model);
                }
            }
        }

        static ConfigModel UpgradeLocalConfig() {
            var model = ConfigModel.LoadFromAppData();

            // The old cfg file is looked for next to the executable.
            string localPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            string configfilePath = System.IO.Path.Combine(localPath, "NYASM.cfg");
            // Migration happens only when no saved config exists and the old file has a line
            // beginning with enable_fpga. The new config is saved at once, so later runs find it
            // and skip this step.
            if (model == null
                && System.IO.File.Exists(configfilePath)
                && Regex.IsMatch(System.IO.File.ReadAllText(configfilePath), @"^enable_fpga", RegexOptions.Multiline)) {
                model = new ConfigModel();
                model.GenerateFpga = true;
                ConfigModel.SaveToAppData(model);
            }
            return model;
        }
    }
}
