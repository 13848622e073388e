using System.Collections.Generic;

namespace Quaneno.Assembly.Linker
{
    /// <summary>
    /// Collection class for IRomDataModifier.
    /// </summary>
    internal class RomDataModifierCollection : IRomDataModifier
    {
        /// <summary>
        /// Modifiers run in insertion order, each seeing the previous one's output.
        /// </summary>
        private List<IRomDataModifier> _list = new List<IRomDataModifier>();

        /// <summary>
        /// Add a IRomDataModifier into this collection.
        /// </summary>
        /// <param name="item">IRomDataModifier item. </param>
        public void Add(IRomDataModifier item)
        {
            _list.Add(item);
        }

        /// <summary>
        /// Modify the rom data.
        /// </summary>
        /// <param name="data">rom data. </param>
        public void Modify(ref byte[] data)
        {
            foreach (var modifier in _list)
            {
                modifier.Modify(ref data);
            }
        }
    }
}
