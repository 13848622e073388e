/*
 * Holds one program's configuration: boolean flags keyed by ConfigId, plus de-duplicated lists of
 * PWM output table entries and PWM output register entries. The flags tell "never set" apart from
 * "set to false", so IsSet and Get answer different questions. The TryAdd methods hand back the
 * already stored instance when an equal entry exists, so callers should keep the returned object.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model {
    class ProgramConfig : IProgramConfig {
        private Dictionary<ConfigId, bool> idCollection = new Dictionary<ConfigId, bool>();
        private List<PWMOutTableEntry> pwmEntries = new List<PWMOutTableEntry>();
        private List<PWMOutRegisterEntry> pwmRegEntries = new List<PWMOutRegisterEntry>();

        /// <summary>
        /// Marking an id with no value stores true.
        /// </summary>
        public void Set(ConfigId id) {
            this.idCollection[id] = true;
        }

        public void Set(ConfigId id, bool value) {
            this.idCollection[id] = value;
        }

        /// <summary>
        /// True once the id has any stored value, even false.
        /// </summary>
        public bool IsSet(ConfigId id) {
            return this.idCollection.ContainsKey(id);
        }

        /// <summary>
        /// An id that was never set reads as false.
        /// </summary>
        public bool Get(ConfigId id) {
            return this.idCollection.ContainsKey(id) && this.idCollection[id];
        }

        public IEnumerable<PWMOutTableEntry> PWMOutTableEntries {
            get {
                // Yields from the live list, so adding entries while a caller is still enumerating
                // makes the List enumerator throw.
                foreach (PWMOutTableEntry entry in this.pwmEntries) {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// Duplicates are found with Equals; when one exists, the stored entry is returned and the
        /// argument is dropped.
        /// </summary>
        public PWMOutTableEntry TryAddPWMOutTableEntry(PWMOutTableEntry entry) {
            if (!this.pwmEntries.Contains(entry)) {
                this.pwmEntries.Add(entry);
                return entry;
            } else
                return this.pwmEntries.First(o => o.Equals(entry));
        }

        public IEnumerable<PWMOutRegisterEntry> PWMOutRegisterEntries {
            get {
                foreach (PWMOutRegisterEntry entry in this.pwmRegEntries) {
                    yield return entry;
                }
            }
        }

        public PWMOutRegisterEntry TryAddPWMOutRegisterEntry(PWMOutRegisterEntry entry) {
            if (!this.pwmRegEntries.Contains(entry)) {
                this.pwmRegEntries.Add(entry);
                return entry;
            } else
                return this.pwmRegEntries.First(o => o.Equals(entry));
        }
    }
}
