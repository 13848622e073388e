/*
 * Hosts the named-pipe service and relays its static connect and disconnect notifications as
 * instance events. Construct it, subscribe to the events, then call Open; Close detaches the
 * relays and shuts the host down. Each client session gets its own service instance, and that
 * instance is the sender of the events raised here.
 */
using System;
using System.ServiceModel;
using Quaneno.QCode.WCFService.Service;

namespace Quaneno.QCode.WCFService
{
    public class NamePipeServer
    {
        public ServiceHost ServiceHost { get; private set; }
        public NetNamedPipeBinding NamedPipeBinding { get; private set; }

        public event EventHandler<NamePipeConnectEventArgs> CilentConnectEvent;
        public event EventHandler<NamePipeConnectEventArgs> ClientDisConnentEvent;

        /// <summary>
        /// Uses the Guid's default string form as the channel name, so clients must pass exactly
        /// the same text.
        /// </summary>
        public NamePipeServer(Guid chanelGuid) : this(chanelGuid.ToString())
        {
        }

        private void OnServiceConnect(object sender, NamePipeConnectEventArgs e)
        {
            CilentConnectEvent?.Invoke(sender, e);
        }

        private void OnServiceDisconnect(object sender, NamePipeConnectEventArgs e)
        {
            ClientDisConnentEvent?.Invoke(sender, e);
        }


        public NamePipeServer(string chanelName)
        {
            // The service events are static, so each server instance adds its own handlers and
            // removes them when it is closed.
            NamePipeService.ConnectEvent += OnServiceConnect;
            NamePipeService.DisconnectEvent += OnServiceDisconnect;

            // An infinite receive timeout keeps idle client sessions from being closed by the
            // binding's default receive timeout.
            var binding = new NetNamedPipeBinding {ReceiveTimeout = TimeSpan.MaxValue};
            var serviceHost = new ServiceHost(typeof(NamePipeService));
            serviceHost.AddServiceEndpoint(typeof(INamePipeService), binding, "net.pipe://localhost/Q_Code_" + chanelName);

            ServiceHost = serviceHost;
            NamedPipeBinding = binding;
        }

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
            // Handlers are removed before the host closes, so Disconnect calls received during
            // shutdown are not reported.
            NamePipeService.ConnectEvent -= OnServiceConnect;
            NamePipeService.DisconnectEvent -= OnServiceDisconnect;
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
