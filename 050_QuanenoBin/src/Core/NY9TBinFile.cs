/*
 * A MicronsBinFile for NY9T chips with no added behaviour beyond the base constructor.
 */
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core {
    public class NY9TBinFile : MicronsBinFile {

        public NY9TBinFile( BinFileInfo binFileInfo , AssemblyProductAttribute product = null , QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null ) : base( binFileInfo , product , version ) {

        }
    }
}
