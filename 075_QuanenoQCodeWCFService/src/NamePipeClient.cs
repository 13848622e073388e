/*
 * Connects to a named-pipe server as a duplex client. The constructor builds a channel factory
 * around the callback object. Open creates and opens a channel, then announces ClientName and
 * Parameters through Connect. Close sends Disconnect and drops every reference. Calls the server
 * makes back arrive on the callback object given to the constructor.
 */
using System;
using System.ServiceModel;
using Quaneno.QCode.WCFService.Service;

namespace Quaneno.QCode.WCFService
{
    public class NamePipeClient
    {
        #region Properties

        public DuplexChannelFactory<INamePipeService> DuplexChannelFactory { get; private set; }
        public string ClientName { get; set; }
        public object[] Parameters { get; set; }
        public INamePipeService ServerService { get; private set; }
        public INamedPipeCallbackService ClientService { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The address must match the server's; a server built from a Guid uses its lowercase,
        /// hyphenated ToString form as the channel name.
        /// </summary>
        public NamePipeClient(INamedPipeCallbackService namedPipeCallbackClass, string chanelName)
        {
            var binding = new NetNamedPipeBinding();
            var instanceContext = new InstanceContext(namedPipeCallbackClass);

            var endPointAddress = new EndpointAddress("net.pipe://localhost/Q_Code_" + chanelName);
            var duplexChannelFactory = new DuplexChannelFactory<INamePipeService>(instanceContext, binding, endPointAddress);

            ClientService = namedPipeCallbackClass;
            DuplexChannelFactory = duplexChannelFactory;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Set ClientName and Parameters before calling, since Connect sends them as soon as the
        /// channel opens; any failure, including no server listening, returns false.
        /// </summary>
        public bool Open()
        {
            try
            {
                var server = DuplexChannelFactory.CreateChannel();

                // server opend faile
                var channel = server as IClientChannel;
                if (channel == null) return false;

                channel.Open();
                ServerService = server;
                ServerService.Connect(ClientName, Parameters);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// After Close the factory is null, so a later Open on this instance returns false; create
        /// a new client to reconnect.
        /// </summary>
        public void Close()
        {
            try
            {
                ServerService?.Disconnect(ClientName);
                (ServerService as IClientChannel)?.Close();
                DuplexChannelFactory = null;
                ServerService = null;
                ClientName = null;
                ClientService = null;
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        public bool ChecakServerOpend()
        {
            return ServerService != null && (((IClientChannel)ServerService).State == CommunicationState.Opened ||
                                             ((IClientChannel)ServerService).State == CommunicationState.Opening);
        }
        #endregion
    }
}
