/*
 * Keeps noise presets by name with a Default item, read from QNOISE.xml in the working directory
 * at construction and written back through QNoisePreset by Save. Without the file, the collection
 * starts with a fresh Default and no presets.
 */
using Quaneno.QSound.Util.Preset;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QSound.Collection
{
    internal class QNoiseCollection
    {
        /// <summary>
        /// プリセットのファイルパス
        /// </summary>
        private readonly string path = Path.Combine(QSound.ApplicationInfo.CurrentWorkDirectory, "QNOISE.xml");

        public Dictionary<string, QNoiseItem> Items { get; private set; }

        public QNoiseItem Default { get; set; }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public QNoiseCollection()
        {
            Default = new QNoiseItem();
            Items = new Dictionary<string, QNoiseItem>();
            Initialize();

        }

        public void Add(string key, QNoiseItem item)
        {
            if (key != string.Empty)
            {
                Items[key] = item;
            }
        }

        /// <summary>
        /// True only when the key existed and was removed; nothing is written to disk until Save.
        /// </summary>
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
            var unit = new QNoisePreset();
            unit.Default = Default;
            unit.Items = Items.Values.ToArray();
            // Only the values are written; on the next load, keys are rebuilt from each item's Key
            // property.
            unit.Write(path);
        }

        public bool ContainsKey(string key)
        {
            return Items.ContainsKey(key);
        }
        public QNoiseItem this[string key]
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
                // Any failure while reading or merging is swallowed, leaving Default and Items as
                // they stood at that point.
                if (File.Exists(path))
                {
                    QNoisePreset unit = new QNoisePreset();
                    unit.Read(path);

                    Default = unit.Default;
                    // Since the dictionary starts empty, the filter only skips entries whose Key
                    // repeats an earlier one.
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
