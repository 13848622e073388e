/*
 * Validates a new IC body choice for NY4-series chips. It compares how many pins the new body and
 * the current body would display. When the new body shows fewer pins, it asks a Yes/No question
 * and passes validation only on Yes. ViewModelWrapper must be set with a view model before
 * Validate runs.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Util;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Core {
    public class IcBodyRule : ValidationRule {
        internal ViewModelWrapper ViewModelWrapper { get; set; }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            // Only enum values on an NY4Series chip are checked; every other case passes at once.
            if (value != null && value.GetType().IsEnum && ChipFactory.GetChipType(this.ViewModelWrapper.ViewModel.QSpeechProject.Chip.ICSeries) == ChipType.NY4Series) {
                var newPins = ChipFactory.DisplayPins(this.ViewModelWrapper.ViewModel.QSpeechProject, ((ICBody) value).GetDescription());
                var currentPins = ChipFactory.DisplayPins(this.ViewModelWrapper.ViewModel.QSpeechProject, ((BaseOption<ICBody>) this.ViewModelWrapper.ViewModel.QSpeechProject.Chip).Value.GetDescription());
                // Example: switching from a body that displays 16 pins to one that displays 8
                // prompts the user, and answering No makes the result invalid.
                if (newPins.Length < currentPins.Length) {
                    return new ValidationResult(MessageBoxFactory.MessageBoxShow(ErrorCode.IcBodyPinReduce, MessageBoxButton.YesNo, new object[] { ((ICBody) value).GetDescription() }) == MessageBoxResult.Yes, null);
                }
            }
            return new ValidationResult(true, null);
        }
    }
}
