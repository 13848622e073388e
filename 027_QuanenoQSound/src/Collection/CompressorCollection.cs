/*
 * Holds compressor presets by name with one Default item. They are loaded from CPRESS.xml in the
 * working directory when the object is built and written back by Save through
 * CompressorPresetUtil. Add, Remove, ContainsKey and the indexer all act on the same dictionary
 * that Save serializes.
 */
using Quaneno.Audio.Encode;
using Quaneno.QSound.Util;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QSound.Collection
{
    internal class CompressorCollection
    {
        /// <summary>
        /// プリセットのファイルパス
        /// </summary>
        private readonly string path = Path.Combine(QSound.ApplicationInfo.CurrentWorkDirectory, "CPRESS.xml");

        public Dictionary<string, CompressorItem> Items { get; private set; }

        public CompressorItem Default { get; set; }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public CompressorCollection()
        {
            Default = new CompressorItem();
            Items = new Dictionary<string, CompressorItem>();
            Initialize();
        }

        public void Add(string key, CompressorItem item)
        {
            if (key != string.Empty)
            {
                Items[key] = item;
            }
        }

        /// <summary>
        /// Returns false, without throwing, when the key is absent.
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
            var unit = new CompressorPresetUtil();
            unit.Default = Default;
            unit.Items = Items.Values.ToArray();
            unit.Write(path);
        }
        /// <summary>
        /// The mode is not consulted: every compression type yields 5.
        /// </summary>
        public int GetCompressDefaultValue(CompressType mode)
        {
            return 5;
        }
        public bool ContainsKey(string key)
        {
            return Items.ContainsKey(key);
        }
        public CompressorItem this[string key]
        {
            get
            {
                return Items[key];
            }
            // Unlike Add, the setter also stores an empty key.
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
                    CompressorPresetUtil unit = new CompressorPresetUtil();
                    unit.Read(path);

                    Default = unit.Default;
                    // Items is still empty at this point, so the filter only drops file entries
                    // that repeat an earlier Key, and the first one wins. An exception anywhere
                    // keeps whatever was loaded before it.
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
