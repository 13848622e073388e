/*
 * Keeps amplifier presets in memory by name, beside one Default item, and mirrors them to
 * AMPLIFY.xml in the working directory. Construction starts from a fresh Default and an empty
 * dictionary, then loads the file if present. Save writes Default and every item value back
 * through AmplifyPresetUtil.
 */
using Quaneno.QSound.Util.Preset;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QSound.Collection
{
    internal class AmplifyCollection
    {
        /// <summary>
        /// プリセットのファイルパス
        /// </summary>
        private readonly string path = Path.Combine(QSound.ApplicationInfo.CurrentWorkDirectory, "AMPLIFY.xml");

        public Dictionary<string, AmplifyItem> Items { get; private set; }

        public AmplifyItem Default { get; set; }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public AmplifyCollection()
        {
            Default = new AmplifyItem();
            Items = new Dictionary<string, AmplifyItem>();
            // Loading comes after the fresh values are set, so a missing or unreadable file leaves
            // them in place.
            Initialize();

        }

        /// <summary>
        /// Only the empty string is refused, and an existing key is replaced. Save keeps only the
        /// values and loading keys them by item.Key, so a key here that differs from item.Key is
        /// lost after a reload.
        /// </summary>
        public void Add(string key, AmplifyItem item)
        {
            if (key != string.Empty)
            {
                Items[key] = item;
            }
        }

        public bool Remove(string key)
        {
            if (Items.ContainsKey(key))
            {
                Items.Remove(key);
                return true;
            }

            return false;
        }

        public void Save()
        {
            var unit = new AmplifyPresetUtil();
            unit.Default = Default;
            unit.Items = Items.Values.ToArray();
            unit.Write(path);
        }

        public bool ContainsKey(string key)
        {
            return Items.ContainsKey(key);
        }
        public AmplifyItem this[string key]
        {
            get
            {
                return Items[key];
            }
            set
            {
                Items[key] = value;
            }
        }
        private void Initialize()
        {
            try
            {
                if (File.Exists(path))
                {
                    AmplifyPresetUtil unit = new AmplifyPresetUtil();
                    unit.Read(path);

                    Default = unit.Default;
                    foreach (var item in unit.Items.Where(item => !Items.ContainsKey(item.Key)))
                    {
                        Items[item.Key] = item;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
