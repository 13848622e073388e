using System.Diagnostics;

[DebuggerStepThrough()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public class UnlockServiceClient : System.ServiceModel.ClientBase<IUnlockService>, IUnlockService {
    public UnlockServiceClient() {
    }

    public UnlockServiceClient(string endpointConfigurationName) :
        base(endpointConfigurationName) {
    }

    public UnlockServiceClient(string endpointConfigurationName, string remoteAddress) :
        base(endpointConfigurationName, remoteAddress) {
    }

    public UnlockServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
        base(endpointConfigurationName, remoteAddress) {
    }

    public UnlockServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
        base(binding, remoteAddress) {
    }

    public string GetPriority() {
        return base.Channel.GetPriority();
    }

    public Quaneno.UnlockHost.CertChain GetUnlockCert() {
        return base.Channel.GetUnlockCert();
    }

    public Quaneno.UnlockHost.UnlockResponse Unlock(Quaneno.UnlockHost.UnlockRequest request) {
        return base.Channel.Unlock(request);
    }
}
