using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName = "IUnlockService")]
public interface IUnlockService
{
	[System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IUnlockService/GetPriority", ReplyAction = "http://tempuri.org/IUnlockService/GetPriorityResponse")]
	string GetPriority();

	[System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IUnlockService/GetUnlockCert", ReplyAction = "http://tempuri.org/IUnlockService/GetUnlockCertResponse")]
	Quaneno.UnlockHost.CertChain GetUnlockCert();

	[System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IUnlockService/Unlock", ReplyAction = "http://tempuri.org/IUnlockService/UnlockResponse")]
	Quaneno.UnlockHost.UnlockResponse Unlock(Quaneno.UnlockHost.UnlockRequest request);
}
