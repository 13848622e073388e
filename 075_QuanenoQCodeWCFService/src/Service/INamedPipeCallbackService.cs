/*
 * Callback contract the server uses to push an ApplicationInfo to a connected client without
 * waiting for a reply.
 */
using Quaneno.QCode.WCFService.Model;

namespace Quaneno.QCode.WCFService.Service
{
    [System.ServiceModel.ServiceContract]
    public interface INamedPipeCallbackService
    {
        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void SentFileInfo(ApplicationInfo info);
    }
}
