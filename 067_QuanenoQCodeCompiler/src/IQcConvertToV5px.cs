/*
 * Converts a loaded V5xFile object, writing the result through the given output stream provider.
 */
using System;
using Quaneno.Audio.Core;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IQcConvertToV5px
    {
        void Convert(V5xFile v5x, Quaneno.Core.IOutputStreamProvider provider);
    }
}
