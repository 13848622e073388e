/*
 * Defines mask ROM profiles for the NY9T, NY9U, NY9UB, NY4, NY5 and NY7 families. Each passes its
 * family and the given series to MicronMaskRomProfileBase and overrides CreatePin to make that
 * family's pin type. The NY9T, NY9U, NY9UB and NY7 profiles also offer Clone. It builds a new
 * profile with the same series, copies selected bus widths and the reserved ROM range, and adds a
 * clone of each pin. It also re-adds every HardwareFunction the original reports through Supports.
 */
using System;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.Core.ChipsLoader
{
    /// <summary>
    /// MicronのNY9Tプロファイル
    /// </summary>
    internal class NY9TMicronProfile : MicronMaskRomProfileBase
    {
        internal NY9TMicronProfile(ChipSeries series)
            : base(ChipFamily.NY9TA, series)
        {
        }
        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NY9TMicronPin(port, feet);
        }

        internal NY9TMicronProfile Clone()
        {
            var profile = new NY9TMicronProfile(Series){
                RomBusWidth = RomBusWidth,
                RamBusWidth = RamBusWidth,
                ReservedRomStartAddress = ReservedRomStartAddress,
                ReservedRomEndAddress = ReservedRomEndAddress,
            };

            // The foreach casts each entry of Pins to NY9TMicronPin; an entry of another type
            // throws InvalidCastException.
            foreach (NY9TMicronPin pin in Pins)
            {
                profile.AddPin(pin.Clone());
            }

            // The function set is rebuilt by testing every HardwareFunction value with this
            // profile's Supports, so only values the enum defines can carry over.
            var funcs = Enum.GetValues(typeof(HardwareFunction)).Cast<HardwareFunction>().Where(Supports);
            foreach (var func in funcs)
            {
                profile.AddFunction(func);
            }

            return profile;
        }
    }

    internal class NY9UMicronProfile : MicronMaskRomProfileBase
    {
        internal NY9UMicronProfile(ChipSeries series)
            : base(ChipFamily.NY9UA, series)
        {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NY9UMicronPin(port, feet);
        }


        internal NY9UMicronProfile Clone()
        {
            // Copies both bus widths and the reserved ROM range, like the NY9T clone.
            var profile = new NY9UMicronProfile(Series)
            {
                RomBusWidth = RomBusWidth,
                ReservedRomStartAddress = ReservedRomStartAddress,
                ReservedRomEndAddress = ReservedRomEndAddress,
                RamBusWidth = RamBusWidth
            };

            foreach (NY9UMicronPin pin in Pins)
            {
                profile.AddPin(pin.Clone());
            }

            var funcs = Enum.GetValues(typeof (HardwareFunction)).Cast<HardwareFunction>().Where(Supports);
            foreach (var func in funcs)
            {
                profile.AddFunction(func);
            }

            return profile;
        }
    }


    internal class NY9UBMicronProfile : MicronMaskRomProfileBase
    {
        internal NY9UBMicronProfile(ChipSeries series)
            : base(ChipFamily.NY9UB, series)
        {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NY9UBMicronPin(port, feet);
        }


        internal NY9UBMicronProfile Clone()
        {
            // This clone copies the ROM bus width and reserved ROM range; RamBusWidth is not among
            // the copied values.
            var profile = new NY9UBMicronProfile(Series){
                RomBusWidth = RomBusWidth,
                ReservedRomStartAddress = ReservedRomStartAddress,
                ReservedRomEndAddress = ReservedRomEndAddress
            };

            foreach (NY9UBMicronPin pin in Pins)
            {
                profile.AddPin(pin.Clone());
            }

            var funcs = Enum.GetValues(typeof (HardwareFunction)).Cast<HardwareFunction>().Where(Supports);
            foreach (var func in funcs)
            {
                profile.AddFunction(func);
            }

            return profile;
        }

    }

    /// <summary>
    /// NY4 and NY5 profiles only choose their family and pin type, and they define no Clone.
    /// </summary>
    internal class NY4MicronProfile : MicronMaskRomProfileBase
    {
        internal NY4MicronProfile(ChipSeries series)
            : base(ChipFamily.NY4A, series)
        {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NY4MicronPin(port, feet);
        }

    }

    internal class NY5MicronProfile : MicronMaskRomProfileBase
    {
        internal NY5MicronProfile(ChipSeries series)
            : base(ChipFamily.NY5A, series)
        {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NY5MicronPin(port, feet);
        }

    }

    internal class NY7MicronProfile : MicronMaskRomProfileBase, ICloneable<NY7MicronProfile>
    {

        internal NY7MicronProfile(ChipSeries series)
            : base(ChipFamily.NY7A, series)
        {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NY7MicronPin(port, feet);
        }

        public NY7MicronProfile Clone()
        {
            // Copies only the reserved ROM range and ROM bus width. Functions are added before
            // pins, the reverse of the NY9 clones.
            var opt = new NY7MicronProfile(Series){
                ReservedRomStartAddress = ReservedRomStartAddress,
                ReservedRomEndAddress = ReservedRomEndAddress,
                RomBusWidth = RomBusWidth
            };
            // Values are boxed to object and cast back, giving the same set as the
            // Cast<HardwareFunction> form in the NY9 clones.
            var funcs = Enum.GetValues(typeof(HardwareFunction)).Cast<Object>().Where(o => Supports((HardwareFunction)o));

            foreach (var func in funcs)
            {
                opt.AddFunction((HardwareFunction)func);
            }

            var pins = Pins;

            foreach (var pin in pins)
            {
                // Each pin is cast to NY7MicronPin before cloning; another pin type would throw
                // InvalidCastException.
                opt.AddPin(((NY7MicronPin)pin).Clone());
            }

            return opt;
        }

        #region Pin複製機能
        /// <summary>
        /// Delegates to the pin's own Clone without touching the profile.
        /// </summary>
        internal NY7MicronPin ClonePin(NY7MicronPin pin)
        {
            return pin.Clone();
        }

        #region ICloneable<NY7MicronProfile> メンバ

        /// <summary>
        /// The non-generic ICloneable.Clone forwards to the typed Clone, returning the copy as
        /// object.
        /// </summary>
        object System.ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #endregion
    }




}
