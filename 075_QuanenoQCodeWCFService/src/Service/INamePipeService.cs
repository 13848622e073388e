/*
 * Duplex contract that clients call on the server; sessions are required, and both operations are
 * one-way, so callers never wait for the server's handlers.
 */
using System.ServiceModel;

namespace Quaneno.QCode.WCFService.Service
{
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(INamedPipeCallbackService))]
    public interface INamePipeService
    {
        [OperationContract(IsOneWay = true)]
        void Connect(string name, object[] parameters = null);

        [OperationContract(IsOneWay = true)]
        void Disconnect(string name);
    }
}
