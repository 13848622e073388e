/*
 * Server side of the duplex contract. Each client session gets its own instance, which turns
 * Connect and Disconnect calls into static events carrying the caller's callback channel.
 */
using System;
using System.ServiceModel;

namespace Quaneno.QCode.WCFService.Service
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class NamePipeService : INamePipeService
    {
        public static event EventHandler<NamePipeConnectEventArgs> ConnectEvent;
        public static event EventHandler<NamePipeConnectEventArgs> DisconnectEvent;

        public void Connect(string name, object[] parameters)
        {
            // The callback channel belongs to the current session; handlers can keep it to push
            // ApplicationInfo to this client later.
            var callBackChannel = OperationContext.Current.GetCallbackChannel<INamedPipeCallbackService>();
            var info = new NamePipeConnectEventArgs(name, callBackChannel) {Parameters = parameters};
            ConnectEvent?.Invoke(this, info);
        }

        public void Disconnect(string name)
        {
            var callBackChannel = OperationContext.Current.GetCallbackChannel<INamedPipeCallbackService>();
            // Disconnect passes no parameters, so Parameters is null in these arguments.
            DisconnectEvent?.Invoke(this, new NamePipeConnectEventArgs(name, callBackChannel));
        }
    }
}
