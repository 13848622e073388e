/*
 * Produces the configuration block for NY8F9 mask ROMs. It returns the ROM's own data bytes when
 * there are any, otherwise bytes from a default RegisterHelper, and it refuses any conversion
 * back.
 */
using System;

namespace Quaneno.Core
{
    /// <summary>
    /// NY8F9
    /// </summary>
    class NY8F9ConfigBlockConverter : IConfigBlockConverter
    {
        public NY8F9ConfigBlockConverter(IMaskRom maskRom)
        {
            // Because of the as-cast, both a null argument and a non-NY8F9 ROM end in
            // ArgumentException here.
            _maskRom = maskRom as NY8F9MaskRom;
            if (_maskRom == null)
            {
                throw new ArgumentException("NY8F9ConfigBlockConverter: not NY8F9 series");
            }
        }

        private readonly NY8F9MaskRom _maskRom;

        public byte[] Convert()
        {
            // The stored array itself is returned, not a copy. A null or empty array falls through
            // to the default helper.
            if (_maskRom.DataBytes != null && _maskRom.DataBytes.Length != 0)
                return _maskRom.DataBytes;

            RegisterHelper helper = new RegisterHelper(0x00, 0xff, 0xff, false);

            return helper.ToBytes();
        }

        public IMaskRom ConvertBack(byte[] block, int index)
        {
            throw new NotSupportedException("NY8F9ConfigBlockConverter: ConvertBack is not supported");
        }
    }
}
