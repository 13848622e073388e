/*
 * SubIceRegister is an immutable description of a register's children: whether it has any, the
 * child array, a bit mask, a search key and a hide flag. IceRegister holds one register's fixed
 * layout (name, dump address, width, permission text, type, bit location) plus a mutable Value,
 * which the memory data processor decodes from raw dumps. Every IceRegister built by its
 * constructors has a non-null SubRegister, so callers can test SubRegister.HasSubRegisters
 * directly.
 */
namespace Miviria.ValneBex.Device
{
    public class SubIceRegister
    {
        private readonly bool _hasSubRegisters;
        private readonly bool _hideValue;
        private readonly uint _validBitMask;
        private readonly string _searchKey;

        private readonly IceRegister[] _subIceRegisters;

        public bool HasSubRegisters
        {
            get { return _hasSubRegisters; }
        }

        public bool HideValue
        {
            get { return _hideValue; }
        }

        public uint ValidBitMask
        {
            get { return _validBitMask; }
        }

        public IceRegister[] SubIceRegisters
        {
            get { return _subIceRegisters; }
        }

        public string SearchKey
        {
            get { return _searchKey; }
        }

        /// <summary>
        /// registers may be null. That is the case in the default instance IceRegister creates,
        /// where hasSubRegisters is false.
        /// </summary>
        public SubIceRegister(bool hasSubRegisters, uint validBitMask,
            string searchKey, IceRegister[] registers, bool hideValue = false)
        {
            _hasSubRegisters = hasSubRegisters;
            _hideValue = hideValue;
            _validBitMask = validBitMask;
            _searchKey = searchKey;
            _subIceRegisters = registers;
        }
    }

    public class IceRegister
    {

        private IceRegisterType _type;

        private IceRegisterBitLocation _bitLocation;

        private SubIceRegister _subIceRegister;

        private string _name = string.Empty;

        /// <summary>
        /// Read back both as DumpAddress (an index into raw dump arrays) and as AddressValue.
        /// </summary>
        private int _address = -1;

        private string _sfrAddress = string.Empty;

        private string _permission = string.Empty;

        private int _value = 0;

        private int _widthInByte = 1;

        private int _widthInBit = 8;

        /// <summary>
        /// All 32 bits set, used as the mask of the empty SubIceRegister.
        /// </summary>
        private const uint DefaultValidBitMask = 0xFFFFFFFF;

        /// <summary>
        /// writeNum and writeBitNum become WriteNum and WriteBitNum. The SFR address text stays
        /// empty, so Address formats it from the numeric address on first read.
        /// </summary>
        public IceRegister(string name, int address, int writeNum, 
            int writeBitNum, string status, IceRegisterType type,
            IceRegisterBitLocation bitLocation,
            SubIceRegister subRegister=null)
        {
            _name = name;
            _address = address;
            _widthInByte = writeNum;
            _widthInBit = writeBitNum;
            _permission = status;
            _type = type;
            _bitLocation = bitLocation;
            // A missing sub-register description is replaced by an empty one with no children,
            // which keeps SubRegister non-null.
            if (subRegister == null)
            {
                _subIceRegister = new SubIceRegister(false, DefaultValidBitMask,
                    string.Empty, null, false);
            }
            else
            {
                _subIceRegister = subRegister;
            }
        }

        /// <summary>
        /// Same as the first constructor, except that an explicit SFR address string is stored; if
        /// it is null or empty, Address still formats one.
        /// </summary>
        public IceRegister(string name, int address, int writeNum,
            int writeBitNum, string sfrAddress,string status, IceRegisterType type,
            IceRegisterBitLocation bitLocation,
            SubIceRegister subRegister = null)
        {
            _name = name;
            _address = address;
            _sfrAddress = sfrAddress;
            _widthInByte = writeNum;
            _widthInBit = writeBitNum;
            _permission = status;
            _type = type;
            _bitLocation = bitLocation;

            if (subRegister == null)
            {
                _subIceRegister = new SubIceRegister(false, DefaultValidBitMask,
                    string.Empty, null, false);
            }
            else
            {
                _subIceRegister = subRegister;
            }
        }

        /// <summary>
        /// Copies every field except the bit width, so WriteBitNum keeps this instance's own value.
        /// The SubIceRegister is shared by reference, not duplicated.
        /// </summary>
        public void CopyFrom(IceRegister sourceRegister)
        {
            _name = sourceRegister.Name;
            _address = sourceRegister.AddressValue;
            // Read through Address, so an empty source text is formatted, cached on the source,
            // and copied as non-empty text.
            _sfrAddress = sourceRegister.Address;
            _widthInByte = sourceRegister.WriteNum;
            _permission = sourceRegister.Status;
            _type = sourceRegister.Type;
            _bitLocation = sourceRegister.BitLocation;
            _value = sourceRegister.Value;
            _subIceRegister = sourceRegister.SubRegister;
        }

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public int DumpAddress
        {
            get { return _address; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Status
        {
            get { return _permission; }
        }

        /// <summary>
        /// Formats lazily as 8-digit uppercase hex and caches the result. For example, 0x2F becomes
        /// "0000002F" and -1 becomes "FFFFFFFF".
        /// </summary>
        public string Address
        {
            get
            {
                if (string.IsNullOrEmpty(_sfrAddress))
                {
                    _sfrAddress = string.Format("{0:X8}", _address);
                }

                return _sfrAddress;
            }
        }

        public int AddressValue
        {
            get { return _address; }
        }

        public int WriteNum
        {
            get { return _widthInByte; }
            set { _widthInByte = value; }
        }

        public int WriteBitNum
        {
            get { return _widthInBit; }
            set { _widthInBit = value; }
        }

        public IceRegisterType Type
        {
            get { return _type; }
        }

        public IceRegisterBitLocation BitLocation
        {
            get { return _bitLocation; }
        }

        public SubIceRegister SubRegister
        {
            get { return _subIceRegister; }
        }

    }
}
