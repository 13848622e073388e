/*
 * Base for the data part of a ROM image. It starts with zero Length and an empty map of data
 * blocks, which derived classes fill, and its default GetBinaryCode returns no bytes and succeeds.
 */
using System.Collections.Generic;
using Quaneno.NorriTec.Generator;

namespace Quaneno.NorriTec.Core
{
    public abstract class AbstractDataRom : IRomData
    {
        #region IRomData Members

        public long Length { get; protected set; }

        #endregion

        /// <summary>
        /// Keys use the dictionary's default comparer, so keys differing only in case are separate
        /// entries.
        /// </summary>
        public Dictionary<string, AbstractDataInfo> DataAddress { get; protected set; }

        protected AbstractDataRom()
        {
            Length = 0;
            DataAddress = new Dictionary<string, AbstractDataInfo>();
        }

        #region IRomData Members

        public virtual bool GetBinaryCode(out List<byte> data, NY1ProjectFile projectFile)
        {
            data = new List<byte>();
            return true;
        }

        #endregion
    }
}
