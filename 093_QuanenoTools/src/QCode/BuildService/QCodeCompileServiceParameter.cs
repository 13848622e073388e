/*
 * Data contract for the build options sent with each request to the build service;
 * QCodeBuildServiceImpl.Build copies the invoke parameter's options into it.
 */
using System.Runtime.Serialization;

namespace Quaneno.Tools.QCode.BuildService
{
    [DataContract]
    public class QCodeCompileServiceParameter
    {
        [DataMember]
        public bool GenerateChecklistHtml;
        [DataMember]
        public bool PackSpi;
        [DataMember]
        public string ToolName;
        [DataMember]
        public bool CheckPackageTest;
        [DataMember]
        public bool ShowKernelMessage;
        [DataMember]
        public string SpiEncoderPath;
    }
}
