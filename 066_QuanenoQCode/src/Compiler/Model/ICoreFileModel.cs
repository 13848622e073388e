/*
 * Holds six core file names, for call, command, decoder, function, main and RAM, each paired with
 * its own ITextLocation. All twelve properties are read-write, so an implementer must accept
 * assignment of every one.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    interface ICoreFileModel
    {
        string CoreCallFileName { get; set; }

        ITextLocation CoreCallLocation { get; set; }

        string CoreCommandFileName { get; set; }

        ITextLocation CoreCommandLocation { get; set; }

        string CoreDecoderFileName { get; set; }

        ITextLocation CoreDecoderLocation { get; set; }


        string CoreFunctionFileName { get; set; }
        
        ITextLocation CoreFunctionLocation { get; set; }

        string CoreMainFileName { get; set; }

        ITextLocation CoreMainLocation { get; set; }

        string CoreRamFileName { get; set; }

        ITextLocation CoreRamLocation { get; set; }

    }
}
