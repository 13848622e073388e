/*
 * Produces the NY8F configuration block. Stored DataBytes are returned as they are when present
 * and non-empty; otherwise a RegisterHelper image with no fields written is returned. Decoding a
 * block back is not supported.
 */
using System;

namespace Quaneno.Core
{
    class NY8FConfigBlockConverter : IConfigBlockConverter
    {
        private readonly NY8FMaskRom _maskRom;

        public NY8FConfigBlockConverter(IMaskRom maskRom)
        {
            _maskRom = maskRom as NY8FMaskRom;
            if (_maskRom == null)
                throw new ArgumentException(@"Ny8FConfigBlockConverter: not NY8F series");
        }
        
        public byte[] Convert()
        {
            // Returns the ROM's own array, not a copy, so changes to the result also change
            // DataBytes.
            if (_maskRom.DataBytes != null && _maskRom.DataBytes.Length > 0)
                return _maskRom.DataBytes;
            RegisterHelper rh = new RegisterHelper(0x000, 0xff, 0xff, false);
            return rh.ToBytes();
        }

        public IMaskRom ConvertBack(byte[] block, int index)
        {
            throw new NotSupportedException();
        }

    }
}
