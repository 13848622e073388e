/*
 * A MicronsBinFile for NY8 chips that adds no behaviour and forwards bin file info, product and
 * version to the base constructor.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core {

    public class NY8BinFile : MicronsBinFile {

        public NY8BinFile( BinFileInfo binFileInfo , AssemblyProductAttribute product = null , QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null ) : base( binFileInfo , product , version ) {
        }
    }
}
