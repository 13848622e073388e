using System;
using Quaneno.Assembly.Linker.Core.ObjData;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker
{
    /// <summary>
    /// On NY8 chips the configuration block follows the program in the ROM image: its data is
    /// appended after the image, which is first made a whole number of words.
    /// </summary>
    internal class NY8AppendConfigBlock : IRomDataModifier
    {
        private readonly ConfigBlockFile _configBlock;
        private readonly IMaskRom _body;

        public NY8AppendConfigBlock(ConfigBlockFile configBlock, IMaskRom body)
        {
            _configBlock = configBlock;
            _body = body;
        }

        public void Modify(ref byte[] data)
        {
            var block = _configBlock.Data;
            if (block.Length == 0)
            {
                return;
            }
            var start = data.Length + (data.Length & 1);
            var result = new byte[start + block.Length];
            Array.Copy(data, result, data.Length);
            Array.Copy(block, 0, result, start, block.Length);
            data = result;
        }
    }
}
