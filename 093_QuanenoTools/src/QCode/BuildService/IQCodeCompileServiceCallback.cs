using System.ServiceModel;

namespace Quaneno.Tools.QCode.BuildService
{
    /// <summary>
    /// What the build service reports back to its caller during a build.
    /// </summary>
    public interface IQCodeCompileServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void BuildCompleted(BuildServiceResult result);

        [OperationContract(IsOneWay = true)]
        void SimpleMessageAdded(string message);

        [OperationContract(IsOneWay = true)]
        void ProgressChanged(int progress, string message);

        [OperationContract(IsOneWay = true)]
        void ErrorMessageAdded(string message, int startLine, int startCol, int endLine, int endCol);
    }
}
