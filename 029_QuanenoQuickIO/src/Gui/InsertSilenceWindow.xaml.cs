/*
 * Lets the insert-silence window validate typed integers against the current view model. Each time
 * the window's DataContext changes, it finds every InsertSilenceIntegerValidationRule in its
 * resources and gives each a wrapper over the new view model. The rule then accepts only positive
 * whole numbers with an upper limit that depends on the current view type.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for InsertSilenceWindow.xaml
    /// </summary>
    public partial class InsertSilenceWindow : BaseWindow
    {
        public InsertSilenceWindow()
        {
            InitializeComponent();
            DataContextChanged += (sender, args) =>
            {
                // Rules must get their wrapper here before any validation runs, because Validate
                // reads the view model through it.
                foreach (InsertSilenceIntegerValidationRule validationRule in Resources.OfType<DictionaryEntry>().Select(entry => entry.Value).OfType<InsertSilenceIntegerValidationRule>())
                {
                    validationRule.ViewModelWrapper = new ViewModelWrapper((ViewModel)DataContext);
                }
            };
        }
    }

    public class InsertSilenceIntegerValidationRule : ValidationRule
    {
        internal ViewModelWrapper ViewModelWrapper { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The pattern admits only ASCII digits, so signs, spaces and decimal points fail
            // before parsing is tried.
            Regex regex = new Regex(@"^[0-9]+$");
            if (!(value is string text))
            {
                return new ValidationResult(false, null);
            }
            if (regex.Match(text).Success && StringUtils.TryParseInteger(text, out int resultInteger))
            {
                int maxValue;
                switch (ViewModelWrapper.ViewModel.InsertSilenceViewModel.ViewType.Value)
                {
                    case ViewType.Sample:
                        // The limit is ten seconds of samples, e.g. 44100 samples per second gives
                        // 441000, so 441001 and 0 are both rejected.
                        maxValue = 10 * ViewModelWrapper.ViewModel.TelrevanFile.Format.SamplesPerSecond;
                        if (resultInteger > maxValue || resultInteger <= 0)
                        {
                            return new ValidationResult(false, null);
                        }
                        break;
                    case ViewType.Time:
                        if (resultInteger > 10000 || resultInteger <= 0)
                        {
                            return new ValidationResult(false, null);
                        }
                        break;
                }
                // View types other than Sample and Time get no range check, so any parsed value
                // passes.
                return ValidationResult.ValidResult;
            }
            else
            {
                return new ValidationResult(false, null);
            }
        }
    }

}
