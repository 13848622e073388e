/*
 * Models the SPI flash supply-voltage choice as three levels, each with an enabled flag, a label
 * and a foreground brush. A Voltage index from 0 to 2 holds the selection. Each chip-variant
 * subclass sets the labels and maps the index to a VoltageMode. Its ClockChange enables levels and
 * moves Voltage to match the chosen clock. The SPI_Flash_Voltage setter moves Voltage only to a
 * level that is currently enabled, so restoring a saved voltage depends on ClockChange having
 * already set the flags for the current clock. The static ContainsID methods report whether a mask
 * ROM id belongs to a variant.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Oscillator
{
    /// <summary>
    /// Level 0 and level 1 brushes are stored in virtual properties, so a subclass can compute them
    /// instead. The level 2 brush is always computed from Level2_Enabled.
    /// </summary>
    public abstract class Spi0VddViewModel : ViewModelBase
    {
        /// <summary>
        /// Index into the three levels: 0 is the first label, 1 the second and 2 the third. It
        /// starts at 2, which is the 2.5V entry in every subclass.
        /// </summary>
        private int _Voltage = 2;

        /// <summary>
        /// Level 0 starts enabled and blue, level 1 disabled and gray, and level 2 disabled. These
        /// hold until the first ClockChange.
        /// </summary>
        private bool _Level0_Enabled = true;
        private Brush _Level0_ForegroundColor = Brushes.Blue;

        private bool _Level1_Enabled = false;
        private Brush _Level1_ForegroundColor = Brushes.Gray;

        private bool _Level2_Enabled = false;

        public abstract VoltageMode SPI_Flash_Voltage { get; set; }

        public int Voltage
        {
            get
            {
                return _Voltage;
            }
            set
            {
                if (_Voltage != value)
                {
                    _Voltage = value;

                    RaisePropertyChanged(nameof(Voltage));
                }
            }
        }

        /// <summary>
        /// The labels are plain auto-properties without notification; each subclass constructor
        /// sets them before any binding reads them.
        /// </summary>
        public string Level0_Text
        {
            get; set;

        }

        public virtual bool Level0_Enabled
        {
            get
            {
                return _Level0_Enabled;
            }
            set
            {
                if (_Level0_Enabled != value)
                {
                    _Level0_Enabled = value;

                    RaisePropertyChanged(nameof(Level0_Enabled));
                }
            }
        }

        public virtual Brush Level0_ForegroundColor
        {
            get
            {
                return _Level0_ForegroundColor;
            }
            set
            {
                if (_Level0_ForegroundColor != value)
                {
                    _Level0_ForegroundColor = value;

                    RaisePropertyChanged(nameof(Level0_ForegroundColor));
                }
            }
        }

        public string Level1_Text
        {
            get; set;

        }
        public virtual bool Level1_Enabled
        {
            get
            {
                return _Level1_Enabled;
            }
            set
            {
                if (_Level1_Enabled != value)
                {
                    _Level1_Enabled = value;

                    RaisePropertyChanged(nameof(Level1_Enabled));
                }
            }
        }

        public virtual Brush Level1_ForegroundColor
        {
            get
            {
                return _Level1_ForegroundColor;
            }
            set
            {
                if (_Level1_ForegroundColor != value)
                {
                    _Level1_ForegroundColor = value;

                    RaisePropertyChanged(nameof(Level1_ForegroundColor));
                }
            }
        }

        public string Level2_Text
        {
            get; set;
        }

        public bool Level2_Enabled
        {
            get
            {
                return _Level2_Enabled;
            }
            set
            {
                if (_Level2_Enabled != value)
                {
                    _Level2_Enabled = value;

                    RaisePropertyChanged(nameof(Level2_Enabled));
                    // The brush is derived from Level2_Enabled, so it is re-notified together with
                    // the flag.
                    RaisePropertyChanged(nameof(Level2_ForegroundColor));
                }
            }
        }

        public Brush Level2_ForegroundColor
        {
            get
            {
                // Blue when the level is enabled, gray otherwise.
                if (Level2_Enabled)
                {
                    return Brushes.Blue;
                }
                return Brushes.Gray;
            }
        }

        /// <summary>
        /// Receives the selected clock, recomputes which levels can be chosen and moves Voltage to
        /// the level that clock selects.
        /// </summary>
        public abstract void ClockChange(ClockMode clock);
    }

    /// <summary>
    /// In this variant, 3.3V is enabled only at 32 MHz, 2.7V at every other clock, and 2.5V only at
    /// 12 or 16 MHz.
    /// </summary>
    public class Spi0VddViewModel_NX11M : Spi0VddViewModel
    {
        public Spi0VddViewModel_NX11M()
        {
            this.Level0_Text = "3.3V";
            this.Level1_Text = "2.7V";
            this.Level2_Text = "2.5V";
        }
        /// <summary>
        /// The mask ROM ids handled by this variant; ContainsID checks membership by enum equality.
        /// </summary>
        static IList<MaskRomId> NX11MxxA { get; } = new List<MaskRomId>() { MaskRomId.QC140A, MaskRomId.QC140B, MaskRomId.QC140C, MaskRomId.QC140D };

        public static bool ContainsID(MaskRomId id)
        {
            return NX11MxxA.Contains(id);
        }

        public override VoltageMode SPI_Flash_Voltage
        {
            get
            {
                // Any index other than 0 or 1, including out-of-range values, reads as 2.5V.
                switch (this.Voltage)
                {
                    case 0:
                        return VoltageMode.V_3_3;
                    case 1:
                        return VoltageMode.V_2_7;
                    default:
                        return VoltageMode.V_2_5;
                }

            }
            set
            {
                // The three checks are independent. A value whose level is disabled leaves Voltage
                // unchanged; for example, V_3_3 after ClockChange(24 MHz) keeps Voltage at 1.
                if (value == VoltageMode.V_3_3 && this.Level0_Enabled)
                {
                    this.Voltage = 0;
                }

                if (value == VoltageMode.V_2_7 && this.Level1_Enabled)
                {
                    this.Voltage = 1;
                }

                if (value == VoltageMode.V_2_5 && this.Level2_Enabled)
                {
                    this.Voltage = 2;
                }
            }
        }

        public override void ClockChange(ClockMode clock)
        {

            // The steps run in order and each may overwrite Voltage, so the last matching step
            // wins. At 32 MHz: level 0 on, Voltage 0; levels 1 and 2 off. At 24 MHz: level 0 off;
            // level 1 on and blue, Voltage 1. At 12 MHz: level 1 on but black; level 2 on, Voltage
            // 2. A clock matching none of these, such as 48 MHz, leaves level 1 on and black and
            // keeps the previous Voltage.
            Level0_Enabled = clock == ClockMode.C_32MHz;
            if (Level0_Enabled)
            {
                Level0_ForegroundColor = Brushes.Blue;
                this.Voltage = 0;
            }
            else
            {
                Level0_ForegroundColor = Brushes.Gray;
            }

            Level1_Enabled = clock != ClockMode.C_32MHz;
            if (Level1_Enabled)
            {
                if (clock == ClockMode.C_24MHz)
                {
                    Level1_ForegroundColor = Brushes.Blue;
                    this.Voltage = 1;
                }
                else
                {
                    // Black marks an enabled level that this clock does not select; blue marks the
                    // level ClockChange moves Voltage to.
                    Level1_ForegroundColor = Brushes.Black;
                }
            }
            else
            {
                Level1_ForegroundColor = Brushes.Gray;
            }

            Level2_Enabled = clock == ClockMode.C_12MHz || clock == ClockMode.C_16MHz;
            if (Level2_Enabled)
            {
                this.Voltage = 2;
            }

        }
    }

    /// <summary>
    /// In this variant each level is tied to one clock group: 3.3V to 32 MHz, 2.7V to 24 MHz, and
    /// 2.5V to 12 or 16 MHz. At most one level is enabled at a time.
    /// </summary>
    public class Spi0VddViewModel_NX11S : Spi0VddViewModel
    {
        public Spi0VddViewModel_NX11S()
        {
            this.Level0_Text = "3.3V";
            this.Level1_Text = "2.7V";
            this.Level2_Text = "2.5V";
        }
        static IList<MaskRomId> NX11SxxA { get; } = new List<MaskRomId>() { MaskRomId.QC150A, MaskRomId.QC150B };

        public static bool ContainsID(MaskRomId id)
        {
            return NX11SxxA.Contains(id);
        }

        public override void ClockChange(ClockMode clock)
        {

            // Any other clock disables all three levels and leaves Voltage where it was.
            Level0_Enabled = clock == ClockMode.C_32MHz;
            if (Level0_Enabled)
            {
               
                this.Voltage = 0;
            }

            Level1_Enabled = clock == ClockMode.C_24MHz;
            if (Level1_Enabled)
            {
                
                this.Voltage = 1;
            }

            Level2_Enabled = clock == ClockMode.C_12MHz || clock == ClockMode.C_16MHz;
            if (Level2_Enabled)
            {
                this.Voltage = 2;
            }
        }

        public override VoltageMode SPI_Flash_Voltage
        {
            get
            {
                // Uses the same index-to-voltage mapping as NX11M; indexes other than 0 or 1 read
                // as 2.5V.
                switch (this.Voltage)
                {
                    case 0:
                        return VoltageMode.V_3_3;
                    case 1:
                        return VoltageMode.V_2_7;
                    default:
                        return VoltageMode.V_2_5;
                }
               
            }
            set
            {
                if (value == VoltageMode.V_3_3 && this.Level0_Enabled)
                {
                    this.Voltage = 0;
                }

                if (value == VoltageMode.V_2_7 && this.Level1_Enabled)
                {
                    this.Voltage = 1;
                }

                if (value == VoltageMode.V_2_5 && this.Level2_Enabled)
                {
                    this.Voltage = 2;
                }
            }
        }

        /// <summary>
        /// These are separate backing fields from the base class; the overrides below read and
        /// write only these. Here Level 1 starts false.
        /// </summary>
        private bool _Level0_Enabled = true;
        public override bool Level0_Enabled
        {
            get
            {
                return _Level0_Enabled;
            }
            set
            {
                if (_Level0_Enabled != value)
                {
                    _Level0_Enabled = value;

                    RaisePropertyChanged(nameof(Level0_Enabled));
                    // The brush is computed from the flag, so both are notified together.
                    RaisePropertyChanged(nameof(Level0_ForegroundColor));
                }
            }
        }

        public override Brush Level0_ForegroundColor
        {
            get
            {
                // Gray when disabled, blue when enabled; this variant never shows black.
                if (Level0_Enabled == false)
                {
                    return Brushes.Gray;
                }

                return Brushes.Blue;
            }
        }

        private bool _Level1_Enabled;
        public override bool Level1_Enabled
        {
            get
            {
                return _Level1_Enabled;
            }
            set
            {
                if (_Level1_Enabled != value)
                {
                    _Level1_Enabled = value;

                    RaisePropertyChanged(nameof(Level1_Enabled));
                    RaisePropertyChanged(nameof(Level1_ForegroundColor));
                }
            }
        }

        public override Brush Level1_ForegroundColor
        {
            get
            {
                if (Level1_Enabled == false)
                {
                    return Brushes.Gray;
                }

                return Brushes.Blue;
            }
        }
    }
    /// <summary>
    /// In this variant the middle level is 2.8V. ClockChange never assigns Level0_Enabled, so 3.3V
    /// keeps its starting enabled state at every clock and only its brush changes.
    /// </summary>
    public class Spi0VddViewModel_NX11P21A : Spi0VddViewModel
    {
        public Spi0VddViewModel_NX11P21A()
        {
            this.Level0_Text = "3.3V";
            this.Level1_Text = "2.8V";
            this.Level2_Text = "2.5V";
        }
        public override VoltageMode SPI_Flash_Voltage
        {
            get
            {
                switch (this.Voltage)
                {
                    case 0:
                        return VoltageMode.V_3_3;
                    case 1:
                        return VoltageMode.V_2_8;
                    default:
                        return VoltageMode.V_2_5;
                }

            }
            set
            {
                // Unlike the other variants, 3.3V is accepted without checking Level0_Enabled.
                if (value == VoltageMode.V_3_3)
                {
                    this.Voltage = 0;
                }

                if (value == VoltageMode.V_2_8 && this.Level1_Enabled)
                {
                    this.Voltage = 1;
                }

                if (value == VoltageMode.V_2_5 && this.Level2_Enabled)
                {
                    this.Voltage = 2;
                }
            }
        }
        /// <summary>
        /// Matches a single mask ROM id rather than a list.
        /// </summary>
        public static bool ContainsID(MaskRomId id)
        {
            return id == MaskRomId.QC1_B;
        }


        public override void ClockChange(ClockMode clock)
        {
            // At 24 MHz: level 0 black; level 1 enabled and blue, Voltage 1; level 2 off. At 16
            // MHz: levels 0 and 1 black; level 2 on, Voltage 2.
            if (clock == ClockMode.C_32MHz)
            {
                Level0_ForegroundColor = Brushes.Blue;
                this.Voltage = 0;
            }
            else
            {
                Level0_ForegroundColor = Brushes.Black;
            }

            Level1_Enabled = clock != ClockMode.C_32MHz;
            if (Level1_Enabled)
            {
                if (clock == ClockMode.C_24MHz)
                {
                    Level1_ForegroundColor = Brushes.Blue;
                    this.Voltage = 1;
                }
                else
                {
                    Level1_ForegroundColor = Brushes.Black;
                }
            }
            else
            {
                Level1_ForegroundColor = Brushes.Gray;
            }

            Level2_Enabled = clock == ClockMode.C_12MHz || clock == ClockMode.C_16MHz;
            if (Level2_Enabled)
            {
                this.Voltage = 2;
            }
        }

    }
    /// <summary>
    /// This variant's ClockChange follows the same steps as NX11M, but the middle level is 2.8V and
    /// maps to V_2_8.
    /// </summary>
    public class Spi0VddViewModel_NX12M5xA : Spi0VddViewModel
    {
        public Spi0VddViewModel_NX12M5xA()
        {
            this.Level0_Text = "3.3V";
            this.Level1_Text = "2.8V";
            this.Level2_Text = "2.5V";
        }
        /// <summary>
        /// Eight mask ROM ids belong to this variant.
        /// </summary>
        static IList<MaskRomId> NX12M5xA { get; } = new List<MaskRomId>() { MaskRomId.QC140E,MaskRomId.QC140F,MaskRomId.QC140G, MaskRomId.QC140H, MaskRomId.QC140I, MaskRomId.QC140J, MaskRomId.QC140K, MaskRomId.QC140L };

        public static bool ContainsID(MaskRomId id)
        {
            return NX12M5xA.Contains(id);
        }

        public override VoltageMode SPI_Flash_Voltage
        {
            get
            {
                switch (this.Voltage)
                {
                    case 0:
                        return VoltageMode.V_3_3;
                    case 1:
                        return VoltageMode.V_2_8;
                    default:
                        return VoltageMode.V_2_5;
                }

            }
            set
            {
                if (value == VoltageMode.V_3_3 && this.Level0_Enabled)
                {
                    this.Voltage = 0;
                }

                if (value == VoltageMode.V_2_8 && this.Level1_Enabled)
                {
                    this.Voltage = 1;
                }

                if (value == VoltageMode.V_2_5 && this.Level2_Enabled)
                {
                    this.Voltage = 2;
                }
            }
        }

        /// <summary>
        /// For a clock other than 32, 24, 12 or 16 MHz, level 1 stays enabled in black, levels 0
        /// and 2 are disabled, and Voltage keeps its previous value.
        /// </summary>
        public override void ClockChange(ClockMode clock)
        {

            Level0_Enabled = clock == ClockMode.C_32MHz;
            if (Level0_Enabled)
            {
                Level0_ForegroundColor = Brushes.Blue;
                this.Voltage = 0;
            }
            else
            {
                Level0_ForegroundColor = Brushes.Gray;
            }

            Level1_Enabled = clock != ClockMode.C_32MHz;
            if (Level1_Enabled)
            {
                if (clock == ClockMode.C_24MHz)
                {
                    Level1_ForegroundColor = Brushes.Blue;
                    this.Voltage = 1;
                }
                else
                {
                    Level1_ForegroundColor = Brushes.Black;
                }
            }
            else
            {
                Level1_ForegroundColor = Brushes.Gray;
            }

            Level2_Enabled = clock == ClockMode.C_12MHz || clock == ClockMode.C_16MHz;
            if (Level2_Enabled)
            {
                this.Voltage = 2;
            }

        }
    }


}
