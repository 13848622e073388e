/*
 * Keeps bass presets by name with a Default item and mirrors them to QBASS.xml in the working
 * directory through QBassPresetUnit. The file path is fixed when the instance is created. The
 * constructor reads the file once, and Save overwrites it with the current Default and item
 * values.
 */
using Quaneno.QSound.Util;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QSound.Collection
{
    internal class QBassCollection
    {
        /// <summary>
        /// プリセットのファイルパス
        /// </summary>
        private readonly string path = Path.Combine(QSound.ApplicationInfo.CurrentWorkDirectory, "QBASS.xml");

        public Dictionary<string, QBassItem> Items { get; private set; }

        public QBassItem Default { get; set; }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public QBassCollection()
        {
            Default = new QBassItem();
            Items = new Dictionary<string, QBassItem>();
            Initialize();

        }

        /// <summary>
        /// Stores the item under the given key, replacing any earlier item; an empty key is
        /// ignored. After a save and reload, the stored item's own Key is what names it.
        /// </summary>
        public void Add(string key, QBassItem item)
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
            var unit = new QBassPresetUnit();
            unit.Default = Default;
            unit.Items = Items.Values.ToArray();
            unit.Write(path);
        }

        public bool ContainsKey(string key)
        {
            return Items.ContainsKey(key);
        }
        public QBassItem this[string key]
        {
            get
            {
                // A missing key throws KeyNotFoundException; check ContainsKey first.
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
                    QBassPresetUnit unit = new QBassPresetUnit();
                    unit.Read(path);

                    // The file's Default replaces the fresh one built by the constructor.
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
