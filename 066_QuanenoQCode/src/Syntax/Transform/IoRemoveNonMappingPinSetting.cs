using Quaneno.Core;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax.Transform {
    /// <summary>
    /// Remove the unused Pin setting
    /// </summary>
    class IoRemoveNonMappingPinSetting : IIoStatementTransformSetting {
        Regex re = new Regex(@"^P[A-Z]\.\d+$", RegexOptions.IgnoreCase);
        IPinRemappingService pinMapping;
        /// <summary>
        /// Construction function
        /// </summary>
        /// <param name="pinMapping">IPinRemappingService</param>
        public IoRemoveNonMappingPinSetting(IPinRemappingService pinMapping) {
            this.pinMapping = pinMapping;
        }

        /// <summary>
        /// Change the Pin IO setting
        /// </summary>
        /// <param name="key">the Pin</param>
        /// <param name="value">the I/O setting</param>
        /// <param name="replaceValue">replace value</param>
        public bool ChangeStatement(string key, string value, out string replaceValue) {
            replaceValue = null;
            // Only keys shaped like "PA.3" are checked. Other keys are never removed.
            if(re.IsMatch(key)) {
                PinName p = PinName.Get(key);
                if (pinMapping.GetRemappingPin(p) == null) {
                    // Returning true with a null replacement marks the setting for removal,
                    // because the pin has no remapping.
                    return true;
                }
            }
            return false;
            
        }
    }
}
