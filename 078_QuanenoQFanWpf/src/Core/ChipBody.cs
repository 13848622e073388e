using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Core;
using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.Core
{
    /// <summary>
    /// The chip a project is made for and what Q-Fan can do with it. The limits follow the
    /// converters: the NX1 family drives addressable LED strings from a C kernel (step records
    /// with 16-bit counts and millisecond times), the other families drive one pin per LED (or
    /// three on the NY5+ colour chips) from an assembler kernel with clock 1 or 2.
    /// </summary>
    public class ChipBody
    {
        private static readonly ChipFamily[] nx1Families =
        {
            ChipFamily.NX1, ChipFamily.NX1EF, ChipFamily.NX1F, ChipFamily.NX11, ChipFamily.NX12,
            ChipFamily.NX12F, ChipFamily.NX13, ChipFamily.NX13FM6, ChipFamily.NY41
        };

        public ChipBody(MaskRomId id)
        {
            ChipType = id;
            MicronMaskRom = MaskRomManager.GetBody(id) as IMicronMaskRom;
        }

        /// <summary>
        /// Reads a chip name as projects store it; false when no chip has that name.
        /// </summary>
        public static bool Create(string name, out ChipBody chip)
        {
            chip = null;
            if (string.IsNullOrWhiteSpace(name) || !Enum.TryParse(name.Trim(), true, out MaskRomId id))
            {
                return false;
            }
            chip = new ChipBody(id);
            return true;
        }

        public MaskRomId ChipType { get; }

        /// <summary>
        /// The chip's description in the chip database; null for a chip the database does not
        /// hold.
        /// </summary>
        public IMicronMaskRom MicronMaskRom { get; }

        public ChipFamily Family => MicronMaskRom?.Family ?? ChipFamily.UNKNOWN;

        private bool IsNX1 => nx1Families.Contains(Family);

        private int PinCount => MicronMaskRom?.Pins.Count ?? 0;

        /// <summary>
        /// NX1 chips drive addressable strings, NY5+ chips one or three pins a LED, the others one
        /// pin a LED.
        /// </summary>
        public IList<ColorMode> SupportMode
        {
            get
            {
                if (IsNX1) return new[] { ColorMode.RGB };
                if (Family == ChipFamily.IxbeZo) return new[] { ColorMode.Single, ColorMode.Multicolor };
                return new[] { ColorMode.Single };
            }
        }

        /// <summary>
        /// NX1 step records count sentences in 16 bits; the receiver codes of the other kernels
        /// reach at most 4095 sentences (12 bits).
        /// </summary>
        public int MAXSentenceCount => IsNX1 ? 65535 : 4095;

        public bool SupportPOP => true;

        public bool SupportIR => true;

        /// <summary>
        /// User assembly can be included in the assembler kernels only.
        /// </summary>
        public bool SupportExternalPath => !IsNX1;

        /// <summary>
        /// The NY8 chips with their own kernel play static, twinkle and delay steps only.
        /// </summary>
        public bool IsSupportAction(ActionType type)
        {
            if (ChipType == MaskRomId.NY8A053E || ChipType == MaskRomId.NY8A054E)
            {
                return type == ActionType.Static || type == ActionType.Twinkle || type == ActionType.Delay;
            }
            return true;
        }

        public int RomSize => MicronMaskRom?.RomSizeInWord ?? 0;

        /// <summary>
        /// Up to 32 LEDs; one pin a LED leaves one pin for the motor detection.
        /// </summary>
        public int MaxLEDCount => IsNX1 ? 32 : Math.Max(0, Math.Min(32, PinCount - 1));

        /// <summary>
        /// LEDs one pin can drive: a whole string on NX1, one LED otherwise.
        /// </summary>
        public int MaxLEDofPin => IsNX1 ? 32 : 1;

        /// <summary>
        /// The longest step in seconds: NX1 keeps it in 16-bit milliseconds.
        /// </summary>
        public float MAX_DURATION => IsNX1 ? 65 : 240;

        /// <summary>
        /// The shortest time a Vixen frame is shown, in seconds.
        /// </summary>
        public float MIN_DUARTION_Vixen => 0.05f;

        /// <summary>
        /// Chips with a microphone take the NX12 reset voltages.
        /// </summary>
        public bool MIC => MicronMaskRom?.Supports(HardwareFunction.Microphone) ?? false;

        /// <summary>
        /// System clocks in MHz the kernels can be built for.
        /// </summary>
        public ObservableCollection<int> SupportOSC
        {
            get
            {
                if (Family == ChipFamily.NX13FM6) return new ObservableCollection<int> { 40, 48 };
                if (IsNX1) return new ObservableCollection<int> { 12, 16, 24, 32 };
                return new ObservableCollection<int> { 1, 2 };
            }
        }

        public override string ToString()
        {
            return ChipType.ToString();
        }
    }
}
