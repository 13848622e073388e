/*
 * Converts a map of point series, keyed by an integer, into drawable elements for each key. Each
 * series gets one polyline through its points flagged PolylinePoint. Dot markers are added only
 * when the ruler range per pixel of usable width is small enough and consecutive points are at
 * least 4 units apart. When there are several series, a dot is skipped if a series with a lower
 * key already placed one at the same point index and level. Wrong input or any exception returns
 * the shared empty DefaultValue dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.Quick_IO.Core;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class GenerateSyncsPointFrameworkElementCollection : IMultiValueConverters<Dictionary<int, List<IElement>>>
    {
        /// <summary>
        /// The ruler and size are fixed at construction; only the series map arrives through
        /// Convert.
        /// </summary>
        protected Linear_RulerProperties RulerProperties { get; }
        protected Size Size { get; }
        protected Dictionary<int, ObservableCollection<PointStatus>> SyncsPointCollection { get; private set; }

        public GenerateSyncsPointFrameworkElementCollection(Linear_RulerProperties rulerProperties, Size size) : base(length: 1, defaultValue: new Dictionary<int, List<IElement>>())
        {
            RulerProperties = rulerProperties;
            Size = size;
        }

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Needs exactly this Dictionary type; any other type, including a subclass, falls
                // through to DefaultValue.
                if(VerifyValues(values) && values[0].GetType() == typeof(Dictionary<int, ObservableCollection<PointStatus>>))
                {
                    // The input is copied key by key into a new dictionary, so reordering it below
                    // leaves the bound source alone; the collections themselves are shared, not
                    // copied.
                    SyncsPointCollection = new Dictionary<int, ObservableCollection<PointStatus>>();

                    foreach (var pair in values[0] as Dictionary<int, ObservableCollection<PointStatus>>)
                    {
                        SyncsPointCollection.Add(pair.Key, pair.Value);
                    }

                    var result = new Dictionary<int, List<IElement>>();

                    foreach (var pair in SyncsPointCollection)
                    {
                        PointCollection pc = new PointCollection();
                        // Only points flagged PolylinePoint form the line, while the dots below
                        // are built from every point of the series.
                        foreach (var status in pair.Value.Where(pointStatus => pointStatus.PolylinePoint))
                        {
                            pc.Add(status.Point);
                        }

                        if (!result.ContainsKey(pair.Key))
                        {
                            result.Add(pair.Key, new List<IElement>());
                        }

                        result[pair.Key].Add(new PolylineElement()
                        {
                            Points = pc
                        });
                    }

                    // Truncation to int happens before doubling, so the test below passes only
                    // while (Range + 1) / usable width is under 2. For example, Range 99, width
                    // 300 and TotalOffset 50 give 100 / 250 = 0.4, truncated to 0, so dots are
                    // drawn; Range 999 gives 4, then 8, so no dots are drawn.
                    int maxEllipses = (int)((RulerProperties.Range + 1) / (Size.Width - RulerProperties.TotalOffset)) * 2;

                    if (maxEllipses <= 2)
                    {
                        // Sorting by key lets lower keys claim the shared index and level slots
                        // first.
                        SyncsPointCollection = SyncsPointCollection.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);

                        bool[][] temp = null;

                        foreach (var pair in SyncsPointCollection)
                        {
                            for(int i = 1; i < pair.Value.Count; i++)
                            {
                                // Neighbouring points closer than 4 units horizontally end the
                                // conversion at once. This series and all later ones get no dots,
                                // while earlier series keep theirs.
                                if(Math.Abs(pair.Value[i - 1].Point.X - pair.Value[i].Point.X) < 4)
                                {
                                    return result;
                                }
                            }

                            if (SyncsPointCollection.Count > 1)
                            {
                                if (temp == null)
                                {
                                    // This is sized from the longest series, so every point index
                                    // of every series has a slot.
                                    temp = new bool[SyncsPointCollection.Values.Max(v => v.Count)][];
                                }

                                for (int i = 0; i < pair.Value.Count; i++)
                                {
                                    if (temp[i] == null)
                                    {
                                        // There are 101 slots per index, so Level must truncate to
                                        // 0 through 100; any other value throws
                                        // IndexOutOfRangeException and the whole result is
                                        // replaced by DefaultValue.
                                        temp[i] = new bool[101];
                                    }

                                    if (!temp[i][(int)pair.Value[i].Level])
                                    {
                                        result[pair.Key].Add(new EllipseElement()
                                        {
                                            X = pair.Value[i].Point.X - 2,
                                            Y = pair.Value[i].Point.Y - 2
                                        });

                                        temp[i][(int)pair.Value[i].Level] = true;
                                    }
                                }
                            }
                            else
                            {
                                // A single series skips the per-index and per-level check and gets
                                // a dot for every point.
                                result[pair.Key].AddRange(pair.Value.Select(pointStatus => new EllipseElement()
                                {
                                    X = pointStatus.Point.X - 2,
                                    Y = pointStatus.Point.Y - 2,
                                }));
                            }
                        }
                    }

                    return result;
                }
                return DefaultValue;
            }
            catch
            {
                // Exceptions, such as an out-of-range Level, discard any partly built result.
                return DefaultValue;
            }
        }
    }
}
