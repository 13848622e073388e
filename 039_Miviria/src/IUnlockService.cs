using System.CodeDom.Compiler;
using System.ServiceModel;
using Quaneno.UnlockHost;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(ConfigurationName = "IUnlockService")]
public interface IUnlockService
{
    [OperationContract(Action = "http://tempuri.org/IUnlockService/GetPriority", ReplyAction = "http://tempuri.org/IUnlockService/GetPriorityResponse")]
    string GetPriority();

    [OperationContract(Action = "http://tempuri.org/IUnlockService/GetUnlockCert", ReplyAction = "http://tempuri.org/IUnlockService/GetUnlockCertResponse")]
    CertChain GetUnlockCert();

    [OperationContract(Action = "http://tempuri.org/IUnlockService/Unlock", ReplyAction = "http://tempuri.org/IUnlockService/UnlockResponse")]
    UnlockResponse Unlock(UnlockRequest request);
}
