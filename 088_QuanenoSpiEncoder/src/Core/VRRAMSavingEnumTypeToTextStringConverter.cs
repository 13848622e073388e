/*
 * For sections of type CVR only, shows the text of the option stored under a key in a bound
 * dictionary, and maps edited text back to that key. Convert takes the key, the dictionary and the
 * section type. It keeps the dictionary in IDictionaryList and returns the entry's IOptionBase
 * Text, or the entry's ToString for other values. ConvertBack searches that remembered dictionary
 * for the first entry whose text equals the edit, so it returns null until Convert has stored a
 * dictionary.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core
{
    class VRRAMSavingEnumTypeToTextStringConverter : IMultiValueConverters
    {
        public VRRAMSavingEnumTypeToTextStringConverter() : base(3, null)
        {

        }

        private IDictionary IDictionaryList;

        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (VerifyValues(values) == false || values[2].GetType().IsEnum == false)
            {
                return DefaultValue;
            }

            try
            {
                var section_type = (UserDefinedSectionTypes)values[2];
                if (section_type != UserDefinedSectionTypes.CVR)
                {
                    return DefaultValue;
                }
                // The cast throws for a non-dictionary value, which lands in the catch. A null
                // value stays null and gives DefaultValue.
                IDictionaryList = (IDictionary)values[1];
                if (IDictionaryList == null || !IDictionaryList.Contains(values[0]))
                {
                    return DefaultValue;
                }

                var option = IDictionaryList[values[0]] as IOptionBase;
                return option == null ? IDictionaryList[values[0]].ToString() : option.Text;
            }
            catch
            {
                return DefaultValue;
            }
        }

        public override object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            var text = (string)value;
            if (IDictionaryList == null || text == null)
            {
                return null;
            }
            try
            {
                foreach (DictionaryEntry entry in IDictionaryList)
                {
                    var option = entry.Value as IOptionBase;
                    if (option is null ? entry.Value.ToString() == text : option.Text == text)
                    {
                        // Returns the matched key together with the same dictionary, matching the
                        // first two Convert inputs. The section-type slot is not included.
                        return new[] { entry.Key, IDictionaryList };
                    }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
    }
}
