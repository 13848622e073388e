/*
 * Lets the user pick one input pin and one output pin from given lists, and reports through
 * IDataErrorInfo when Enabled and the pair is missing or identical. Each setter accepts only
 * members of its own list and raises change for both pins, so WPF asks the indexer again for the
 * partner, whose error may have changed too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option
{
    public class PackageTestViewModel : ViewModelBase, IDataErrorInfo
    {
        private IoPin? _input;
        private IoPin? _output;
        private bool _enabled;
        public bool EnabledCancel { get; set; } = true;
        /// <summary>
        /// InputPins and OutputPins are assigned before Input and Output because those setters
        /// reject any pin their list does not contain. Output takes the first output pin not equal
        /// to Input; if there is none, or a list is empty, that pin stays null.
        /// </summary>
        public PackageTestViewModel(IEnumerable<IoPin> inPins, IEnumerable<IoPin> outPins)
        {
            InputPins = inPins;
            Input = inPins.FirstOrDefault();

            OutputPins = outPins;
            Output = outPins.FirstOrDefault(pin => !pin.Equals(Input));
        }
        /// <summary>
        /// Computed from EnabledCancel on each read.
        /// </summary>
        public bool DisabledCancel => !EnabledCancel;
        public IEnumerable<IoPin> InputPins { get; }
        public IEnumerable<IoPin> OutputPins { get; }
        public IoPin? Input
        {
            get => _input;
            set
            {
                // Null and pins outside InputPins are ignored, so once Input is set it never
                // returns to null.
                if (ReferenceEquals(_input, value) || value is null || !InputPins.Contains(value)) return;
                _input = value;
                RaisePropertyChanged(nameof(Input));
                RaisePropertyChanged(nameof(Output));
            }
        }
        public IoPin? Output
        {
            get => _output;
            set
            {
                if (ReferenceEquals(_output, value) || value is null || !OutputPins.Contains(value)) return;
                _output = value;
                RaisePropertyChanged(nameof(Output));
                RaisePropertyChanged(nameof(Input));
            }
        }
        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                RaisePropertyChanged(nameof(Enabled));
                // Toggling Enabled turns validation on or off, so both pins are raised to refresh
                // their error display.
                RaisePropertyChanged(nameof(Input));
                RaisePropertyChanged(nameof(Output));
            }
        }
        private static string errorMessage => "Error: The pin is assigned more than once";
        private static string errorMessage2 => "Error: The pin can't assigned null";
        public string Error { get; } = string.Empty;

        public string this[string columnName]
        {
            get
            {
                // Only while Enabled: a null pin gives errorMessage2, and Input equal to Output
                // gives errorMessage on both columns; other column names and the disabled state
                // give an empty string.
                if (Enabled && columnName switch
                    {
                        nameof(Input) => Input is null ? errorMessage2 : (Input.Equals(Output) ? errorMessage : string.Empty),
                        nameof(Output) => Output is null ? errorMessage2 : (Output.Equals(Input) ? errorMessage : string.Empty),
                        _ => string.Empty,
                    } is { Length: > 0 } result) return result;
                return string.Empty;
            }
        }
    }
}
