/*
 * A MicronsBinFile for NY8F9 chips with no added behaviour, forwarding bin file info, product and
 * version to the base constructor.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core {
    public class NY8F9BinFile : MicronsBinFile {

        public NY8F9BinFile( BinFileInfo binFileInfo , AssemblyProductAttribute product = null , QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null ) : base( binFileInfo , product , version ) {
        }
    }
}
