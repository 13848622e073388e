/*
 * Extends NY9UBBinFile with an optional stream kept as given and with QRemote settings that start
 * as an empty object.
 */
using System.IO;
using System.Reflection;
using Quaneno.Configure.Core;
using Quaneno.Core;


namespace Quaneno.Bin.Core
{
    public class NY9US01ABinFile : NY9UBBinFile
    {
        internal Stream Stream { get; private set; }

        public QRemoteBinFileInfo QRemoteBinFileInfo { get; private set; } = new QRemoteBinFileInfo();

        public NY9US01ABinFile(BinFileInfo binFileInfo,Stream stream=null,
            AssemblyProductAttribute product = null,
            QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(binFileInfo, product, version)
        {
            // A null stream is stored as is, because the parameter defaults to null.
            Stream = stream;
        }
    }
}
