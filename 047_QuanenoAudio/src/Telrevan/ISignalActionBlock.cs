#region using
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
#endregion

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Specified sign action block interface
    /// </summary>
    public interface ISignalActionBlock : IRiffFormatSerializable
    {
        /// <summary>
        /// Level type of this block
        /// </summary>
        LevelType Type { get; }

        /// <summary>
        /// Start address of value change
        /// </summary>
        long StartAddress { get; }

        /// <summary>
        /// End address of value change
        /// </summary>
        long EndAddress { get; }

        /// <summary>
        /// Read the chunk information in binary format, create an instance of the class, and generate this object.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="version">Q-transporter Ver</param>
        void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version);

        /// <summary>
        /// Compares this block with another block of the same interface type.
        /// </summary>
        bool Compare(ISignalActionBlock other);

        #region PropertyTexts
        /// <summary>
        /// Pairs of key and display text for this block.
        /// </summary>
        List<KeyValuePair<string, string>> PropertyTexts { get; }
        #endregion

        /// <summary>
        /// Used to rescale the block from originalLength to targetLength, for example from 1000 to
        /// 500.
        /// </summary>
        void ChangeLength(long originalLength, long targetLength);
    }
}
