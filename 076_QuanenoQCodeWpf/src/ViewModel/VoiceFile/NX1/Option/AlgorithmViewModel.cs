/*
 * Holds the NX1 encoding algorithm choice for one file row. The list offers every algorithm except
 * Invalid, and an invalid or unlisted value falls back to DefaultValue. Each real change raises
 * PropertyChanged and runs ValueChangedCallBack; ValueChanged is raised only when SetValue is
 * asked to raise it, as the Value setter does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1.Option
{
    internal class AlgorithmViewModel : ViewModelBase
    {
        VoiceEncodingAlgorithm _value;
        bool _Visible;

        public VoiceEncodingAlgorithm DefaultValue { get; set; }
        /// <summary>
        /// Reflection over the enum's public fields, skipping the instance field value__ and
        /// Invalid, yields each named algorithm once, in declaration order.
        /// </summary>
        public IList<VoiceEncodingAlgorithm> ItemsSource { get; } = typeof(VoiceEncodingAlgorithm)
                .GetFields()
                .Where(x => x.Name != "value__" && x.Name != nameof(VoiceEncodingAlgorithm.Invalid))
                .Select(x => (VoiceEncodingAlgorithm)x.GetValue(null))
                .ToList();

        public VoiceEncodingAlgorithm Value
        {
            get { return this._value; }
            set
            {
                this.SetValue(value, true);
            }
        }
        /// <summary>
        /// Setting the current value, or something that resolves to it, does nothing. Otherwise
        /// PropertyChanged and the callback always run, and ValueChanged runs only when raiseEvent
        /// is true.
        /// </summary>
        internal void SetValue(VoiceEncodingAlgorithm value, bool raiseEvent = true)
        {
            if (value == VoiceEncodingAlgorithm.Invalid || !this.ItemsSource.Contains(value))
                value = this.DefaultValue;
            if (this._value != value)
            {
                this._value = value;
                this.RaisePropertyChanged(nameof(this.Value));
                this.ValueChangedCallBack?.Invoke();
                if (raiseEvent)
                {
                    this.ValueChanged?.Invoke(this._value);
                }
            }
        }
        public event Action<VoiceEncodingAlgorithm> ValueChanged;
        public System.Action ValueChangedCallBack { get; set; }

        /// <summary>
        /// Only Lssc4 and SubBand8 count as subband algorithms.
        /// </summary>
        public bool IsSubband
        {
            get
            {
                switch (this.Value)
                {
                    case VoiceEncodingAlgorithm.Lssc4:
                    case VoiceEncodingAlgorithm.SubBand8:
                        return true;
                    default:
                        return false;
                }
            }
        }
        public bool Visible
        {
            get { return this._Visible; }
            set
            {
                if (this._Visible != value)
                {
                    this._Visible = value;
                    this.RaisePropertyChanged(nameof(this.Visible));
                }
            }
        }
    }
}
