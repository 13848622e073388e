/*
 * Chooses the NX1 supply voltage and the SPI0 VDD voltage. Setting Voltage resets both the SPI0
 * default and the current SPI0 value. Default_SPI0_VDD falls back to 3.0 V when 2.5 V is not
 * supported, and SPI0_VDD_Voltage maps Auto to that default. The private lists limit what each
 * setter accepts.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Voltage
{
    internal class NX1VoltageViewModel: ViewModelBase
    {
        private bool _support_SPI0_VDD = true;
        private bool _support_SPI0_VDD_25 = true; 
        private VoltageMode _voltage = VoltageMode.V_3_3;
        /// <summary>
        /// Supply values that Voltage accepts; it ignores any other value.
        /// </summary>
        private IList<VoltageMode> Voltage_List { get; } = new List<VoltageMode>()
        {
            VoltageMode.V5_0,
            VoltageMode.V_3_3,
        };

        private VoltageMode _Default_SPI0_VDD = VoltageMode.V_3_0;

        private VoltageMode _SPI0_VDD_Voltage = VoltageMode.V_3_0;
        /// <summary>
        /// SPI0 VDD values the setter accepts after it maps Auto.
        /// </summary>
        private IList<VoltageMode> SPI0_VDD_List { get; } = new List<VoltageMode>
        {
            VoltageMode.Disable,
            VoltageMode.V_2_5,
            VoltageMode.V_3_0,
        };

        public bool Support_SPI0_VDD
        {
            get => _support_SPI0_VDD;
            set
            {
                if (_support_SPI0_VDD == value) return;
                _support_SPI0_VDD = value;
                RaisePropertyChanged(nameof(Support_SPI0_VDD));
            }
        }
        public bool Support_SPI0_VDD_25
        {
            get => _support_SPI0_VDD_25;
            set
            {
                if (_support_SPI0_VDD_25 == value) return;
                _support_SPI0_VDD_25 = value;
                RaisePropertyChanged(nameof(Support_SPI0_VDD_25));
            }
        }

        public VoltageMode Voltage
        {
            get => _voltage;
            set
            {
                if (_voltage == value || !Voltage_List.Contains(value)) return;
                _voltage = value;
                // The default is set before SPI0_VDD_Voltage so that SPI0_VDD_Voltage picks up the
                // coerced default. For example, Voltage V5_0 with Support_SPI0_VDD_25 false gives
                // the default V_3_0, and SPI0_VDD_Voltage becomes V_3_0 too.
                Default_SPI0_VDD = value == VoltageMode.V5_0 ? VoltageMode.V_2_5 : VoltageMode.V_3_0;
                SPI0_VDD_Voltage = Default_SPI0_VDD;
                RaisePropertyChanged(nameof(Voltage));
            }
        }

        public VoltageMode Default_SPI0_VDD
        {
            get => _Default_SPI0_VDD;
            set
            {
                // Coercion happens only when a value is assigned; toggling Support_SPI0_VDD_25
                // later does not recompute the stored default.
                if (!Support_SPI0_VDD_25 && value == VoltageMode.V_2_5) value = VoltageMode.V_3_0;
                if (_Default_SPI0_VDD == value) return;
                _Default_SPI0_VDD = value;
                RaisePropertyChanged(nameof(Default_SPI0_VDD));
            }
        }

        public VoltageMode SPI0_VDD_Voltage
        {
            get => _SPI0_VDD_Voltage;
            set
            {
                // Auto means follow Default_SPI0_VDD; an unlisted value such as V5_0 is dropped
                // without notification.
                if (value == VoltageMode.Auto) value = Default_SPI0_VDD;
                if (_SPI0_VDD_Voltage == value || !SPI0_VDD_List.Contains(value)) return;
                _SPI0_VDD_Voltage = value;
                RaisePropertyChanged(nameof(SPI0_VDD_Voltage));
            }
        }
        public bool ALDO_Enbabled { get; set; }
    }
}
