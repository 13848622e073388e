/*
 * Holds the live equalizer points and a set of named presets. The static constructor builds
 * PresetItemCollection, which reads saved presets from QEQD.xml and adds a flat ten-point
 * "Default" preset if it is absent. It then loads "Default" into Items, so Items is filled once
 * the type is initialized. InitailizeEQDataArray folds the enabled points into a table indexed by
 * integer frequency. Add, remove and save change presets in memory only, and Close writes them
 * back to the file; the three static events tell listeners about loads, new names and removals.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Util;

namespace Quaneno.QSound.Collection
{
    internal class QEQCollection
    {
        #region const

        #region Frequency
        /// <summary>
        /// EQDataArray is sized from this value, giving 22061 slots whose index is the frequency
        /// itself, from 0 to 22060.
        /// </summary>
        public const int MAX_FREQUENCY = 22060;
        public const int MIN_FREQUENCY = 16;

        /// <summary>
        /// The fallback Default preset gives point i the frequency FREQUENCY_ARRAY[i], so this
        /// array needs at least COUNT_EQ_POINT (10) entries.
        /// </summary>
        public static readonly float[] FREQUENCY_ARRAY = new float[]{
            31f,    62f,    125f,   250f,   500f,
            1000f,  2000f,  4000f,  8000f,  16000f
        };
        #endregion

        #region Q
        public const float MAX_Q = 100F;
        public const float MIN_Q = 0.5F;
        #endregion

        #region Gain
        public const float MAX_GAIN = 24F;
        public const float MIN_GAIN = -24F;
        #endregion

        public const int FRAME_COUNT = 1024;

        internal const float PRECENTEGE = 0.05F;
        #endregion

        #region Event
        public static event LoadQEQPresetEventHandle OnQEQPresetLoad;
        public static event AddQEQPresetEventHandle OnAddPreset;
        public static event RemoveQEQPresetEventHandle OnDeletePreset;
        #endregion

        /// <summary>
        /// Holds one entry per integer frequency; every slot stays null until InitailizeEQDataArray
        /// runs.
        /// </summary>
        internal static EQData[] EQDataArray = new EQData[MAX_FREQUENCY + 1];

        /// <summary>
        /// PresetItems must exist before LoadPreset reads from it, so the assignment has to come
        /// first.
        /// </summary>
        static QEQCollection()
        {
            PresetItems = new PresetItemCollection();
            LoadPreset("Default");
        }

        /// <summary>
        /// Each slot is reset to gain 0 first, so a rebuild never adds onto stale sums. Overlapping
        /// points add up: a point giving +3 at 1000 Hz and another giving -1 there leave 2.
        /// </summary>
        public static void InitailizeEQDataArray()
        {
            for (int i = 0; i < EQDataArray.Length; i++)
            {
                EQDataArray[i] = new EQData(i, 0f); 
            }

            foreach (EQPoint item in Items)
            {
                if (item.Enabled)
                {
                    foreach (EQData data in item.GetRange())
                    {
                        EQDataArray[data.Frequency].Gain += data.Gain;
                    }
                }
            }
        }

        #region Properties
        public static EQPoint[] Items { get; private set; }

        public static PresetItemCollection PresetItems { get; }
        #endregion

        public static void Close()
        {
            PresetItems.Write();
        }
        /// <summary>
        /// An unknown key does nothing and raises no event. Points already in Items have their
        /// values overwritten rather than being replaced, so any existing reference to them sees
        /// the new preset.
        /// </summary>
        public static void LoadPreset(string key)
        {
            if (PresetItems.ContainKey(key))
            {
                EQPoint[] items = PresetItems[key];
                if (Items == null)
                {
                    Items = new EQPoint[items.Length];
                }
                for (int i = 0; i < items.Length; i++)
                {
                    if (Items[i] == null)
                    {
                        // The values are copied into a new object, so later edits to Items do not
                        // change the stored preset.
                        Items[i] = new EQPoint(items[i].Label, items[i].Gain, items[i].Frequency, items[i].Q, items[i].Enabled);
                    }
                    else
                    {
                        Items[i].Label = items[i].Label;
                        Items[i].Gain = items[i].Gain;
                        Items[i].Frequency = items[i].Frequency;
                        Items[i].Q = items[i].Q;
                        Items[i].Enabled = items[i].Enabled;
                    }
                }

                if (OnQEQPresetLoad != null)
                {
                    OnQEQPresetLoad();
                }
            }
        }

        /// <summary>
        /// An empty key is ignored. An existing key is overwritten with the new snapshot, but
        /// OnAddPreset fires only for a new name, so a name is never announced twice.
        /// </summary>
        public static void AddPreset(string key)
        {
            if (key != string.Empty)
            {
                bool containKey = PresetItems.ContainKey(key);

                // Each point is copied, so later edits to Items leave the saved preset unchanged.
                PresetItems.Create(key, Items.Select(eq => new EQPoint(eq.Label, eq.Gain, eq.Frequency, eq.Q, eq.Enabled)).ToArray());

                if (!containKey && OnAddPreset != null)
                {
                    OnAddPreset(key);
                }
            }
        }

        /// <summary>
        /// OnDeletePreset fires only when the key was present and has been removed.
        /// </summary>
        public static void RemovePreset(string key)
        {
            if (PresetItems.ContainKey(key))
            {
                PresetItems.Remove(key);

                if (OnDeletePreset != null)
                {
                    OnDeletePreset(key);
                }
            }
        }

        /// <summary>
        /// The current points are stored under Default in memory only; they reach the file when
        /// Close calls Write.
        /// </summary>
        public static void SaveCurrentEQ()
        {
            PresetItems.SaveCurrentEQ(Items);
        }
    }

    /// <summary>
    /// Maps preset names to arrays of points. The indexer hands back the stored array itself, so
    /// changing its elements changes the preset.
    /// </summary>
    internal class PresetItemCollection
    {
        public const string DEFAULT_KEY = "Default";
        private const int COUNT_EQ_POINT = 10;

        /// <summary>
        /// A field initializer runs before the constructor body, so path is already set when Read
        /// uses it.
        /// </summary>
        readonly string path = System.IO.Path.Combine(ApplicationInfo.CurrentWorkDirectory, "QEQD.xml");

        private readonly Dictionary<string, EQPoint[]> items;

        public PresetItemCollection()
        {
            QEQPresetUtil util = new QEQPresetUtil();
            items = new Dictionary<string, EQPoint[]>();
            
            // Assigning through the indexer lets a later entry with the same key replace an
            // earlier one instead of throwing.
            foreach (var item in util.Read(path))
            {
                items[item.Key] = item.Value;
            }

            // The fallback creates ten points labelled "1" to "10", each with gain 0, a frequency
            // from FREQUENCY_ARRAY and 7 as the fourth argument.
            if (!items.ContainsKey(DEFAULT_KEY))
            {
                items[DEFAULT_KEY] = new EQPoint[COUNT_EQ_POINT];

                for (int i = 0; i < COUNT_EQ_POINT; i++)
                {
                    items[DEFAULT_KEY][i] = new EQPoint((i + 1).ToString(), 0f,
                        QEQCollection.FREQUENCY_ARRAY[i], 7f);
                }
            }
        }

        #region Properties
        public Dictionary<string, EQPoint[]>.KeyCollection Key => items.Keys;
        #endregion

        #region Methods
        /// <summary>
        /// Adds a new key or overwrites an existing one, and stores the given array as it is.
        /// </summary>
        public void Create(string key, EQPoint[] item)
        {
            items[key] = item;
        }

        public bool Remove(string key)
        {
            if (items.ContainsKey(key))
            {
                items.Remove(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces Default with copies, so the live points and the stored preset do not share
        /// objects.
        /// </summary>
        public void SaveCurrentEQ(EQPoint[] item)
        {
            items[DEFAULT_KEY] = new EQPoint[item.Length];

            for (int i = 0; i < item.Length; i++)
            {
                items[DEFAULT_KEY][i] = new EQPoint(item[i].Label, item[i].Gain, item[i].Frequency, item[i].Q, item[i].Enabled);
            }
        }

        /// <summary>
        /// Returns null for a missing key instead of throwing.
        /// </summary>
        public EQPoint[] this[string key]
        {
            get
            {
                if (!items.ContainsKey(key))
                {
                    return null;
                }
                return items[key];
            }
        }

        public bool ContainKey(string key)
        {
            return items.ContainsKey(key);
        }

        /// <summary>
        /// Leaves out Default, so callers get only the named presets.
        /// </summary>
        public string[] GetKeysArray()
        {
            return Key.Where(key => key != DEFAULT_KEY).ToArray();
        }

        /// <summary>
        /// Saves the whole dictionary, Default included, to path.
        /// </summary>
        public void Write()
        {
            QEQPresetUtil util = new QEQPresetUtil();
            util.Write(path, items);
        }
        #endregion
    }

    internal delegate void LoadQEQPresetEventHandle();
    internal delegate void AddQEQPresetEventHandle(string key);
    internal delegate void RemoveQEQPresetEventHandle(string key);
}
