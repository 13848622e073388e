/*
 * Carries a client's name, its callback proxy and, for connects only, its parameters to connect
 * and disconnect handlers.
 */
using System;
using System.ServiceModel;

namespace Quaneno.QCode.WCFService.Service
{
    public class NamePipeConnectEventArgs : EventArgs
    {
        
        public string Name { get; private set; }

        public INamedPipeCallbackService ClientService { get; private set; }
        /// <summary>
        /// Casts the callback proxy to a channel on each read, for checking its state or closing
        /// it.
        /// </summary>
        public IClientChannel ClientChannel => (IClientChannel) ClientService;
        public NamePipeConnectEventArgs(string name, INamedPipeCallbackService clientService)
        {
            Name = name;
            ClientService = clientService;
        }

        public object[] Parameters { get; set; }
    }
}
