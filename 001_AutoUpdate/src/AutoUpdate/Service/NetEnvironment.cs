using System;
using System.Configuration;
using System.Linq;
using Quaneno.Security;

namespace AutoUpdate.Service
{
    /// <summary>
    /// Tells whether this machine is on the maker's branch network (VLAN): the gateway towards the
    /// outside is one of the gateways named by the setting VlanGateways (comma separated).
    /// </summary>
    internal class Intranet
    {
        public bool IsVlan()
        {
            var gateways = (ConfigurationManager.AppSettings["VlanGateways"] ?? string.Empty)
                .Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (gateways.Length == 0) return false;

            var gateway = NetworkWin32API.GetOutsideGatewayIP();
            return !string.IsNullOrEmpty(gateway) && gateways.Contains(gateway);
        }
    }

    /// <summary>
    /// Asks the network once and keeps the answer; safe to call from several threads.
    /// </summary>
    internal class ThreadSafeNetEnvironmentService
    {
        private readonly object syncRoot = new object();
        private readonly Intranet intranet;
        private bool? isVlan;

        public ThreadSafeNetEnvironmentService(Intranet intranet)
        {
            this.intranet = intranet;
        }

        public bool IsQuanenoVlan()
        {
            lock (syncRoot)
            {
                if (!isVlan.HasValue)
                {
                    isVlan = intranet.IsVlan();
                }
                return isVlan.Value;
            }
        }
    }
}
