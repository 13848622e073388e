/*
 * Abstract base for reading and caching an emulator's register, RAM and ROM contents, with
 * subclasses supplying the device-specific parsing. UpdateRegisterData pulls one raw int array
 * from the IEmulator and passes it to both ParseRegisterData and ParseRamData. A dirty flag makes
 * GetRamData refresh lazily, and GetRomData fetches ROM once and keeps it until UpdateRomData
 * replaces it. GetRegisterValue decodes an IceRegister's Value from a raw dump, either by masking
 * a bit field in one entry or by combining several entries as 4-bit units, and then recurses into
 * its sub-registers. Two protected helpers search a list of register arrays by name, or find a
 * sub-register's parent.
 */
using System;
using System.Collections.Generic;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
    public abstract class IceMemoryDataProcessor:IIceMemoryDataProcessor
    {
        /// <summary>
        /// Raw array from the most recent GetRegister call, the common input of both parsers.
        /// GetAllRegisterData hands out this same instance.
        /// </summary>
        private int []_iceRegisterData;
        /// <summary>
        /// Starts true so the first RAM read goes to the device. It is cleared only when both
        /// parsed arrays come back non-null, and it can be set again from outside through
        /// IsNeedUpdateRegisterData.
        /// </summary>
        private bool _isNeedUpdateRegisterData;
        protected IEmulator IceDevice;
        /// <summary>
        /// Filled by ParseRegisterData through its out parameter. Here only its non-null state is
        /// checked.
        /// </summary>
        protected int[] RegisterData;
        /// <summary>
        /// Parsed RAM cache. GetRamData returns copies of it, never this instance.
        /// </summary>
        protected int[] RamData;
        /// <summary>
        /// ROM cache. A null or empty array makes GetRomData fetch from the ICE again.
        /// </summary>
        protected byte []RomData;
        protected string BodyName;
        #region Virtual Functions

        public abstract byte[] ConvertToBinData(byte[] receive);

        public abstract bool GetRegisterData(string registerName, out IceRegister register);

        public abstract bool GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup);

        public abstract bool SetRamData(int address, int data);

        public abstract bool GetMemoryInformation(string bodyName, MemoryTypes type,
            out MemoryPadInfo memoryPadInfo);

        public abstract IceRegister GetParentRegister(IceRegister subRegister);

        protected abstract void ParseRegisterData(int[] regData, out int[] outData);

        protected abstract void ParseRamData(int[] regData, out int[] outData);

        protected abstract bool GetRomDataFromIce(out byte[] outData);

        protected abstract void GetSpecialLocationRegisterValue(IceRegister iceRegister, int[] regData);

        #endregion

        /// <summary>
        /// Internal, so only types in this assembly can derive from it. A null device is accepted,
        /// and then every register update reports a PC of -1.
        /// </summary>
        internal IceMemoryDataProcessor(IEmulator iceDevice,string bodyName)
        {
            IceDevice = iceDevice;
            BodyName = bodyName;
            _isNeedUpdateRegisterData = true;
        }

        public bool IsNeedUpdateRegisterData
        {
            get { return _isNeedUpdateRegisterData; }
            set { _isNeedUpdateRegisterData = value; }
        }

        /// <summary>
        /// currentPcValue is -1 when there is no device or GetRegister returns false. In those
        /// cases the flag and the parsed caches keep their earlier state.
        /// </summary>
        public void UpdateRegisterData(out int currentPcValue)
        {
            if (IceDevice != null)
            {
                // Both results come from one GetRegister call, so the register view and the RAM
                // view stay consistent with each other.
                if (IceDevice.GetRegister(out _iceRegisterData, out currentPcValue))
                {
                    ParseRegisterData(_iceRegisterData, out RegisterData);
                    ParseRamData(_iceRegisterData, out RamData);

                    // If either parser yields null the flag stays set, so the next GetRamData
                    // tries the device again.
                    if (RegisterData != null && RamData != null)
                    {
                        _isNeedUpdateRegisterData = false;
                    }
                }
                else
                {
                    currentPcValue = -1;
                }
            }
            else
            {
                currentPcValue = -1;
            }
        }

        /// <summary>
        /// Refreshes only while the dirty flag is set. If that refresh fails, RamData keeps its
        /// earlier contents and those are what get returned.
        /// </summary>
        public bool GetRamData(out int[] ramData)
        {
            ramData = null;

            if (IsNeedUpdateRegisterData)
            {
                int currentPc;
                UpdateRegisterData(out currentPc);
            }

            // Null and zero-length caches both report false, with ramData left null.
            if (RamData == null)
            {
                return false;
            }

            if (RamData.Length == 0)
            {
                return false;
            }

            // Returns a copy, so callers can modify the result without touching the cache.
            ramData = new int[RamData.Length];

            Array.Copy(RamData, ramData, RamData.Length);

            return true;
        }

        /// <summary>
        /// Fetches lazily: GetRomDataFromIce writes straight into the cache field, and a false
        /// result returns false with romData null. A fetch that succeeds but yields an empty array
        /// returns an empty copy and true, and because the cache is still empty the next call
        /// fetches again.
        /// </summary>
        public bool GetRomData(out byte[] romData)
        {
            romData = null;

            if (RomData == null || RomData.Length == 0)
            {
                if (!GetRomDataFromIce(out RomData))
                {
                    return false;
                }
            }

            romData = new byte[RomData.Length];
            Array.Copy(RomData, romData, RomData.Length);

            return true;
        }

        /// <summary>
        /// Always returns true. Whatever ConvertToBinData returns becomes the cache; a null or
        /// empty result makes the next GetRomData fetch from the ICE.
        /// </summary>
        public bool UpdateRomData(byte[] romData)
        {
            RomData = ConvertToBinData(romData);

            return true;
        }

        /// <summary>
        /// Returns false with regData null before any successful GetRegister, or when the raw array
        /// is empty.
        /// </summary>
        public bool GetAllRegisterData(out int[] regData)
        {
            regData = null;

            if (_iceRegisterData == null || _iceRegisterData.Length == 0)
            {
                return false;
            }

            // This hands back the internal array itself, not a copy like GetRamData, so a caller's
            // changes to it are visible to this object.
            regData = _iceRegisterData;

            return true;
        }

        /// <summary>
        /// Virtual so a subclass can supply its own group names. A new array is built on every
        /// call.
        /// </summary>
        public virtual string[] GetRegisterGroupNameArray()
        {
            return new[] { "System Register", "System State", "Channel", "Port" };
        }

        /// <summary>
        /// Maps a bit location to a field width (power) and the position of its lowest bit (shift).
        /// For example, TwoBit34 gives power 2 and shift 3, meaning bits 3 and 4.
        /// </summary>
        public void GetRegisterBitInformation(IceRegister register, out int power, out int shift)
        {
            switch (register.BitLocation)
            {
                // FullNibble yields the same 4/0 pair as FourBit0123.
                case IceRegisterBitLocation.FullNibble:
                    {
                        power = 4;
                        shift = 0;
                        return;
                    }
                case IceRegisterBitLocation.OneBit0:
                    {
                        power = 1;
                        shift = 0;
                        return;
                    }
                case IceRegisterBitLocation.OneBit1:
                    {
                        power = 1;
                        shift = 1;
                        return;
                    }
                case IceRegisterBitLocation.OneBit2:
                    {
                        power = 1;
                        shift = 2;
                        return;
                    }
                case IceRegisterBitLocation.OneBit3:
                    {
                        power = 1;
                        shift = 3;
                        return;
                    }
                case IceRegisterBitLocation.OneBit4:
                    {
                        power = 1;
                        shift = 4;
                        return;
                    }
                case IceRegisterBitLocation.OneBit5:
                    {
                        power = 1;
                        shift = 5;
                        return;
                    }
                case IceRegisterBitLocation.OneBit6:
                    {
                        power = 1;
                        shift = 6;
                        return;
                    }
                case IceRegisterBitLocation.OneBit7:
                    {
                        power = 1;
                        shift = 7;
                        return;
                    }
                case IceRegisterBitLocation.TwoBit01:
                    {
                        power = 2;
                        shift = 0;
                        return;
                    }
                case IceRegisterBitLocation.TwoBit12:
                    {
                        power = 2;
                        shift = 1;
                        return;
                    }
                case IceRegisterBitLocation.TwoBit23:
                    {
                        power = 2;
                        shift = 2;
                        return;
                    }
                case IceRegisterBitLocation.TwoBit34:
                    {
                        power = 2;
                        shift = 3;
                        return;
                    }
                case IceRegisterBitLocation.TwoBit45:
                    {
                        power = 2;
                        shift = 4;
                        return;
                    }
                case IceRegisterBitLocation.TwoBit56:
                    {
                        power = 2;
                        shift = 5;
                        return;
                    }
                case IceRegisterBitLocation.TwoBit67:
                    {
                        power = 2;
                        shift = 6;
                        return;
                    }
                case IceRegisterBitLocation.ThreeBit012:
                    {
                        power = 3;
                        shift = 0;
                        return;
                    }
                case IceRegisterBitLocation.ThreeBit123:
                    {
                        power = 3;
                        shift = 1;
                        return;
                    }
                case IceRegisterBitLocation.ThreeBit234:
                    {
                        power = 3;
                        shift = 2;
                        return;
                    }
                case IceRegisterBitLocation.ThreeBit345:
                    {
                        power = 3;
                        shift = 3;
                        return;
                    }
                case IceRegisterBitLocation.ThreeBit456:
                    {
                        power = 3;
                        shift = 4;
                        return;
                    }
                case IceRegisterBitLocation.ThreeBit567:
                    {
                        power = 3;
                        shift = 5;
                        return;
                    }
                case IceRegisterBitLocation.FourBit0123:
                    {
                        power = 4;
                        shift = 0;
                        return;
                    }
                case IceRegisterBitLocation.FourBit1234:
                    {
                        power = 4;
                        shift = 1;
                        return;
                    }
                case IceRegisterBitLocation.FourBit2345:
                    {
                        power = 4;
                        shift = 2;
                        return;
                    }
                case IceRegisterBitLocation.FourBit3456:
                    {
                        power = 4;
                        shift = 3;
                        return;
                    }
                case IceRegisterBitLocation.FourBit4567:
                    {
                        power = 4;
                        shift = 4;
                        return;
                    }
                case IceRegisterBitLocation.FiveBit01234:
                    {
                        power = 5;
                        shift = 0;
                        return;
                    }
                case IceRegisterBitLocation.FiveBit12345:
                    {
                        power = 5;
                        shift = 1;
                        return;
                    }
                case IceRegisterBitLocation.FiveBit23456:
                    {
                        power = 5;
                        shift = 2;
                        return;
                    }
                case IceRegisterBitLocation.FiveBit34567:
                    {
                        power = 5;
                        shift = 3;
                        return;
                    }
                case IceRegisterBitLocation.SixBit012345:
                    {
                        power = 6;
                        shift = 0;
                        return;
                    }
                case IceRegisterBitLocation.SixBit123456:
                    {
                        power = 6;
                        shift = 1;
                        return;
                    }
                case IceRegisterBitLocation.SixBit234567:
                    {
                        power = 6;
                        shift = 2;
                        return;
                    }
                case IceRegisterBitLocation.SeventBit0123456:
                    {
                        power = 7;
                        shift = 0;
                        return;
                    }
                case IceRegisterBitLocation.SeventBit1234567:
                    {
                        power = 7;
                        shift = 1;
                        return;
                    }
                // Any location not listed, such as SpecialLocation or BIT_ADDRESS, is reported as
                // a full 8-bit field starting at bit 0.
                default:
                    {
                        power = 8;
                        shift = 0;
                        return;
                    }
            }
        }

        /// <summary>
        /// Writes the decoded result into iceRegister.Value. regData is indexed directly by
        /// DumpAddress, so an address outside the array throws.
        /// </summary>
        protected void GetRegisterValue(IceRegister iceRegister, int[] regData)
        {
            // Special registers are handled entirely by the subclass and return early, so their
            // sub-registers are not visited here.
            if (iceRegister.BitLocation == IceRegisterBitLocation.SpecialLocation)
            {
                GetSpecialLocationRegisterValue(iceRegister, regData);
                return;
            }

            // A WriteNum of 0 or less takes the multi-entry path, where the loop does not run and
            // Value becomes 0.
            if (1 == iceRegister.WriteNum)
            {
                GetSingleByteRegisterValue(iceRegister, regData);
            }
            else
            {
                GetMultiBytesRegisterValue(iceRegister, regData);
            }

            // Recursion passes the same dump to each sub-register, which reads its own DumpAddress
            // and BitLocation. Nesting of any depth is decoded.
            if (iceRegister.SubRegister.HasSubRegisters)
            {
                foreach (var subRst in iceRegister.SubRegister.SubIceRegisters)
                {
                    GetRegisterValue(subRst, regData);
                }
            }
        }

        /// <summary>
        /// FullNibble and BIT_ADDRESS take the dump entry unmasked. Every other location goes
        /// through the masking overload.
        /// </summary>
        protected void GetSingleByteRegisterValue(IceRegister iceRegister, int[] regData)
        {
            if (iceRegister.BitLocation == IceRegisterBitLocation.FullNibble ||
                iceRegister.BitLocation == IceRegisterBitLocation.BIT_ADDRESS)
            {
                iceRegister.Value = regData[iceRegister.DumpAddress];
            }
            else
            {
                iceRegister.Value = GetSingleByteRegisterValue(iceRegister.BitLocation,
                    regData[iceRegister.DumpAddress]);
            }
        }

        /// <summary>
        /// Masks the field and shifts it down to bit 0. For example, FourBit2345 with dstValue 0xB6
        /// gives 0xB6 &amp; 0x3C = 0x34, and 0x34 &gt;&gt; 2 = 13.
        /// </summary>
        protected int GetSingleByteRegisterValue(IceRegisterBitLocation bitLocation, int dstValue)
        {
            int value;

            switch (bitLocation)
            {
                case IceRegisterBitLocation.OneBit0:
                    value = dstValue & 0x1;
                    break;
                case IceRegisterBitLocation.OneBit1:
                    value = (dstValue & 0x2) >> 1;
                    break;
                case IceRegisterBitLocation.OneBit2:
                    value = (dstValue & 0x4) >> 2;
                    break;
                case IceRegisterBitLocation.OneBit3:
                    value = (dstValue & 0x8) >> 3;
                    break;
                case IceRegisterBitLocation.OneBit4:
                    value = (dstValue & 0x10) >> 4;
                    break;
                case IceRegisterBitLocation.OneBit5:
                    value = (dstValue & 0x20) >> 5;
                    break;
                case IceRegisterBitLocation.OneBit6:
                    value = (dstValue & 0x40) >> 6;
                    break;
                case IceRegisterBitLocation.OneBit7:
                    value = (dstValue & 0x80) >> 7;
                    break;
                case IceRegisterBitLocation.TwoBit01:
                    value = dstValue & 0x3;
                    break;
                case IceRegisterBitLocation.TwoBit12:
                    value = (dstValue & 0x6) >> 1;
                    break;
                case IceRegisterBitLocation.TwoBit23:
                    value = (dstValue & 0xC) >> 2;
                    break;
                case IceRegisterBitLocation.TwoBit34:
                    value = (dstValue & 0x18) >> 3;
                    break;
                case IceRegisterBitLocation.TwoBit45:
                    value = (dstValue & 0x30) >> 4;
                    break;
                case IceRegisterBitLocation.TwoBit56:
                    value = (dstValue & 0x60) >> 5;
                    break;
                case IceRegisterBitLocation.TwoBit67:
                    value = (dstValue & 0xC0) >> 6;
                    break;
                case IceRegisterBitLocation.ThreeBit012:
                    value = dstValue & 0x7;
                    break;
                case IceRegisterBitLocation.ThreeBit123:
                    value = (dstValue & 0xE) >> 1;
                    break;
                case IceRegisterBitLocation.ThreeBit234:
                    value = (dstValue & 0x1C) >> 2;
                    break;
                case IceRegisterBitLocation.ThreeBit345:
                    value = (dstValue & 0x38) >> 3;
                    break;
                case IceRegisterBitLocation.ThreeBit456:
                    value = (dstValue & 0x70) >> 4;
                    break;
                case IceRegisterBitLocation.ThreeBit567:
                    value = (dstValue & 0xE0) >> 5;
                    break;
                case IceRegisterBitLocation.FourBit0123:
                    value = dstValue & 0xF;
                    break;
                case IceRegisterBitLocation.FourBit1234:
                    value = (dstValue & 0x1E) >> 1;
                    break;
                case IceRegisterBitLocation.FourBit2345:
                    value = (dstValue & 0x3C) >> 2;
                    break;
                case IceRegisterBitLocation.FourBit3456:
                    value = (dstValue & 0x78) >> 3;
                    break;
                case IceRegisterBitLocation.FourBit4567:
                    value = (dstValue & 0xF0) >> 4;
                    break;
                case IceRegisterBitLocation.FiveBit01234:
                    value = dstValue & 0x1F;
                    break;
                case IceRegisterBitLocation.FiveBit12345:
                    value = (dstValue & 0x3E) >> 1;
                    break;
                case IceRegisterBitLocation.FiveBit23456:
                    value = (dstValue & 0x7C) >> 2;
                    break;
                case IceRegisterBitLocation.FiveBit34567:
                    value = (dstValue & 0xF8) >> 3;
                    break;
                case IceRegisterBitLocation.SixBit012345:
                    value = dstValue & 0x3F;
                    break;
                case IceRegisterBitLocation.SixBit123456:
                    value = (dstValue & 0x7E) >> 1;
                    break;
                case IceRegisterBitLocation.SixBit234567:
                    value = (dstValue & 0xFC) >> 2;
                    break;
                case IceRegisterBitLocation.SeventBit0123456:
                    value = dstValue & 0x7F;
                    break;
                case IceRegisterBitLocation.SeventBit1234567:
                    value = (dstValue & 0xFE) >> 1;
                    break;
                // Locations not listed, including FullNibble, return the input unmasked.
                // FourBit0123, by contrast, keeps only the low 4 bits.
                default:
                    value = dstValue;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Combines WriteNum consecutive entries starting at DumpAddress, lowest entry first, each
        /// placed 4 bits above the previous one. For example, with entries 0x5, 0xA and 0x3 and
        /// location ThreeBit012, the last entry masks to 3, and the value is 5 + (0xA &lt;&lt; 4) +
        /// (3 &lt;&lt; 8) = 0x3A5.
        /// </summary>
        protected void GetMultiBytesRegisterValue(IceRegister iceRegister, int[] regData)
        {
            var byteCount = iceRegister.WriteNum;
            var value = 0;

            for (var i = 0; i < byteCount; i++)
            {
                var subValue = regData[iceRegister.DumpAddress + i];
                // Only the highest entry has the bit location applied. The earlier entries are
                // added as read.
                if (i == byteCount - 1)
                {
                    subValue = GetSingleByteRegisterValue(iceRegister.BitLocation, regData[iceRegister.DumpAddress + i]);
                }

                value += subValue << (i * 4);
            }

            iceRegister.Value = value;
        }

        /// <summary>
        /// Name matching is ordinal and case-insensitive. The search covers each top-level register
        /// and its direct sub-registers only, one level deep, even though GetRegisterValue decodes
        /// deeper nesting. With no match it returns false and register is null.
        /// </summary>
        protected bool GetRegisterData(string registerName, List<IceRegister[]> registersList, out IceRegister register)
        {
            var isContain = false;
            register = null;
            foreach (var item in registersList)
            {
                foreach (var rstItem in item)
                {
                    if (String.Compare(registerName, rstItem.Name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        register = rstItem;
                        isContain = true;
                        break;
                    }

                    if (rstItem.SubRegister.HasSubRegisters)
                    {
                        foreach (var subRstItem in rstItem.SubRegister.SubIceRegisters)
                        {
                            if (String.Compare(registerName, subRstItem.Name, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                register = subRstItem;
                                isContain = true;
                                break;
                            }
                        }

                        if (isContain)
                        {
                            break;
                        }
                    }
                }
            }

            return isContain;
        }

        /// <summary>
        /// Returns the first top-level register that lists subRegister among its direct
        /// sub-registers. It returns null for a register found only at top level or deeper than one
        /// level.
        /// </summary>
        protected IceRegister GetParentRegister(IceRegister subRegister,List<IceRegister[]> registersList)
        {
            foreach (var rstArray in registersList)
            {
                foreach (var iceRst in rstArray)
                {
                    if (iceRst.SubRegister.HasSubRegisters)
                    {
                        foreach (var subRst in iceRst.SubRegister.SubIceRegisters)
                        {
                            // IceRegister does not override Equals, so this is reference identity.
                            // A CopyFrom copy does not match its source.
                            if (subRst.Equals(subRegister))
                            {
                                return iceRst;
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
