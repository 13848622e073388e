/*
 * Data contract describing an application (version, file name, tool and process id) that the
 * server pushes to a client through the SentFileInfo callback.
 */
using System.Runtime.Serialization;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.QCode.WCFService.Model
{
    [DataContract]
    public class ApplicationInfo
    {
        [DataMember]
        public ProductVersion Version { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public ToolId Tool { get; set; }

        [DataMember]
        public int ProcessID { get; set; }
    }
}
