/*
 * Shared state and queries for a micro-controller ROM body built from a profile. The constructor
 * clones each profile pin, so every instance owns and edits its own pins while the profile's pins
 * stay as templates; subclasses then set their options in ResetMaskOptions. Bus widths, family and
 * address limits are read through from the profile, while sizes, checksum version and extra
 * functions or bugs are set on the instance by internal code. Clone deep-copies the pins but
 * shares everything else.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.Core
{
    public abstract class MicronMaskRomBase : IMicronMaskRom, IMaskRom, ICloneable
    {
        #region Members
        /// <summary>
        /// Created on the first AddFunction call; null means nothing was added, which Supports
        /// checks before searching.
        /// </summary>
        private List<HardwareFunction> functions;
        private List<HardwareBug> bugList;
        private int _programRomSizeInWord;
        #endregion

        #region Constructor
        internal MicronMaskRomBase(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile)
        {
            Id = id;
            Profile = profile;
            Series = series;

            var pins = new MicronPin[profile.Pins.Count];
            for (var i = 0; i < pins.Length; i++)
            {
                // Each pin is cloned so changes made by ResetMaskOptions or by XML loading never
                // reach the profile's pins.
                pins[i] = (MicronPin)profile.Pins[i].Clone();
            }
            Pins = new ReadOnlyCollection<MicronPin>(pins);
        }
        #endregion

        #region Properties
        public int CodeChecksumVersion { get; internal set; }

        /// <summary>
        /// Voice alignment is a mask option of the ASIC bodies; a micro-controller body sets
        /// none.
        /// </summary>
        public int VoiceAlignment => 0;

        public int VoiceLengthAlignment => 0;

        public ChipSeries Series { get; }

        public ChipSeries NewSeries => Series;

        public MaskRomId Id { get; }

        public ChipFamily Family => Profile.Family;

        public int RamBusWidth => Profile.RamBusWidth;

        public int RamSize { get; internal set; }

        public ulong SpiFlashRomSize { get; internal set; }

        public int RomBusWidth => Profile.RomBusWidth;

        public int RomSizeInWord { get; internal set; }

        public int ProgramRomSizeInWord
        {
            get
            {
                // Zero is the unset marker: with RomSizeInWord 32768 and no program size this
                // returns 32768; after setting 30000 it returns 30000, and setting 0 brings back
                // the fallback.
                if (_programRomSizeInWord != 0)
                {
                    return _programRomSizeInWord;
                }
                return RomSizeInWord;
            }

            internal set
            {
                _programRomSizeInWord = value;
            }
        }

        /// <summary>
        /// Two bytes per word whatever RomBusWidth is, so 32768 words gives 65536 bytes.
        /// </summary>
        public int RomSizeInByte => RomSizeInWord * 2;

        public int ReservedRomStartAddress => Profile.ReservedRomStartAddress;

        public int ReservedRomEndAddress => Profile.ReservedRomEndAddress;

        public int OcdStartAddressInByte => Profile.OcdStartAddressInByte;
  
        public int ConfigSizeInWord { get; internal set; }

        public IChipFamilyInfo FamilyInfo { get; set; }

        internal int DefaultWord
        {
            get
            {
                var word = 0;
                // Builds a word with the low RomBusWidth bits set: width 16 gives 0xFFFF, width 14
                // gives 0x3FFF, and width 0 gives 0.
                for (var i = 0; i < RomBusWidth; i++)
                {
                    word <<= 1;
                    word |= 1;
                }
                return word;
            }
        }

        public int EEPROMSizeInByte { get; set; }

        private MicronMaskRomProfileBase Profile { get; }

        #endregion

        #region Methods

        public abstract void ResetMaskOptions();

        public bool Supports(HardwareFunction function)
        {
            // True if either the profile or this instance's added list has the function; the null
            // check covers instances that never called AddFunction.
            return Profile.Supports(function) || (functions != null && functions.Contains(function));
        }

        public bool ContainsBug(HardwareBug bug)
        {
            return Profile.ContainsBug(bug) || (bugList != null && bugList.Contains(bug));
        }

        internal void AddFunction(HardwareFunction function)
        {
            if (functions == null)
            {
                functions = new List<HardwareFunction>();
            }
            functions.Add(function);
        }

        internal void AddHardwareBug(HardwareBug bug)
        {
            if (bugList == null)
            {
                bugList = new List<HardwareBug>();
            }
            bugList.Add(bug);
        }

        #endregion

        #region IMicronMaskRom Members

        public ReadOnlyCollection<MicronPin> Pins { get; private set; }

        /// <summary>
        /// Returns null when no pin has that port and feet, so a caller that uses the result
        /// directly throws in that case.
        /// </summary>
        public virtual MicronPin GetPin(MicronPort port, int feet)
        {
            return Pins.FirstOrDefault(pin => pin.Port == port && pin.Feet == feet);
        }

        #endregion

        #region Object Members

        public override string ToString()
        {
            return Id.ToString();
        }

        #endregion

        #region ICloneable Members

        public virtual object Clone()
        {
            // MemberwiseClone copies the value fields, including the program size backing field,
            // but the functions and bugList lists stay shared by reference, so AddFunction or
            // AddHardwareBug on either object after cloning shows in both once the list exists.
            var romtype = (MicronMaskRomBase)MemberwiseClone();

            // The pins are rebuilt from clones so the copy's pin settings change independently of
            // the source.
            var pins = new MicronPin[Pins.Count];
            for (var i = 0; i < pins.Length; i++)
            {
                pins[i] = (MicronPin)Pins[i].Clone();
            }
            romtype.Pins = new ReadOnlyCollection<MicronPin>(pins);

            return romtype;
        }

        #endregion
    }
}
