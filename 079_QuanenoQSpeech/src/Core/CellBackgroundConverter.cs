/*
 * Chooses a cell background from a key and a bound IDictionary. The key's position in the
 * dictionary's enumeration order decides the colour: the first entry gets the master colour and
 * every later entry gets the slave colour. A "true" converter parameter swaps the two colours, and
 * invalid input or a missing key gives the slave colour.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Quaneno.QSpeech.Core {
    class CellBackgroundConverter : IMultiValueConverters {
        public CellBackgroundConverter() : base(2, Gui.Settings.CellSlaveBackground) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (!VerifyValues(values) || !VerifyInterfaceTypes(values, typeof(IDictionary), new[] { 1 })) {
                return DefaultValue;
            }
            var slaveReversal = false;
            try {
                // bool.TryParse ignores case, so "True" and "true" both reverse the colours. An
                // unparsable parameter leaves slaveReversal false.
                if (parameter != null)
                    bool.TryParse(parameter as string, out slaveReversal);
                var dictionary = (IDictionary) values[1];
                if (dictionary == null || !dictionary.Contains(values[0])) {
                    return DefaultValue;
                }
                // position counts entries in enumeration order until the key is found, so only the
                // first entry is treated as master.
                var position = 0;
                foreach (DictionaryEntry list in dictionary) {
                    if (list.Key.Equals(values[0])) {
                        // Example: with keys A, B, C and no parameter, A gets CellMasterBackground
                        // and B or C get CellSlaveBackground. With parameter "true" these colours
                        // swap.
                        return position == 0 ? (slaveReversal ? Gui.Settings.CellSlaveBackground : Gui.Settings.CellMasterBackground) : (slaveReversal ? Gui.Settings.CellMasterBackground : Gui.Settings.CellSlaveBackground);
                    }
                    position++;
                }
                return DefaultValue;
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
