/*
 * A MicronsBinFile for NY8LA chips that adds no behaviour and forwards its constructor arguments
 * to the base.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core {

    public class NY8LABinFile : MicronsBinFile {

        public NY8LABinFile( BinFileInfo binFileInfo , AssemblyProductAttribute product = null , QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null ) : base( binFileInfo , product , version ) {
        }
    }
}
