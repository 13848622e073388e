using System;
using System.ServiceModel;
using Quaneno.QCode.WCFService.Service;

namespace Quaneno.QCode.WCFService
{
    /// <summary>
    /// Hosts the pipe endpoint and forwards connect and disconnect notices from every session.
    /// </summary>
    public class NamePipeServer
    {
        public ServiceHost ServiceHost { get; private set; }
        public NetNamedPipeBinding NamedPipeBinding { get; private set; }

        public event EventHandler<NamePipeConnectEventArgs> CilentConnectEvent;
        public event EventHandler<NamePipeConnectEventArgs> ClientDisConnentEvent;

        public NamePipeServer(Guid chanelGuid) : this(chanelGuid.ToString())
        {
        }


        public NamePipeServer(string chanelName)
        {
            // The service events are static, so each server instance adds its own handlers and
            // they are never removed.
            NamePipeService.ConnectEvent += (sender, e) => { CilentConnectEvent?.Invoke(sender, e); };
            NamePipeService.DisconnectEvent += (sender, e) => { ClientDisConnentEvent?.Invoke(sender, e); };

            // MaxValue keeps idle client sessions from being dropped by the receive timeout.
            var binding = new NetNamedPipeBinding {ReceiveTimeout = TimeSpan.MaxValue};
            var serviceHost = new ServiceHost(typeof(NamePipeService));
            // The address prefix must match the one the client builds.
            serviceHost.AddServiceEndpoint(typeof(INamePipeService), binding, "net.pipe://localhost/Q_Code_" + chanelName);

            ServiceHost = serviceHost;
            NamedPipeBinding = binding;
        }

        /// <summary>
        /// Returns false when the address is already in use or the host is faulted.
        /// </summary>
        public bool Open()
        {
            try
            {
                ServiceHost.Open();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public void Close()
        {
            try
            {
                ServiceHost.Close();
            }
            catch (Exception e)
            {
                // ignored
            }
        }
    }
}
