using System.ServiceModel;

namespace Quaneno.Tools.QCode.BuildService
{
    /// <summary>
    /// The build service's contract on its named pipe; progress and messages come back through
    /// the callback contract while Build runs.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IQCodeCompileServiceCallback))]
    public interface IQCodeCompileService
    {
        [OperationContract]
        bool Build(string filePath, QCodeCompileServiceParameter parameter);

        [OperationContract(IsOneWay = true)]
        void Shutdown();
    }
}
