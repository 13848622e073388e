/*
 * A MicronsBinFile for NY9S chips with no added behaviour beyond the base constructor.
 */
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core {
    public class NY9SBinFile : MicronsBinFile {

        public NY9SBinFile( BinFileInfo binFileInfo , AssemblyProductAttribute product = null , QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null ) : base( binFileInfo , product , version ) {

        }
    }
}
