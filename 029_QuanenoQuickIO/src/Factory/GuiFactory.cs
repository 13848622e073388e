/*
 * Static helpers for a WPF audio editor. They cover string-to-color and embedded-image conversion,
 * mapping a pointer position on a circular palette to hue, saturation and value through
 * piecewise-linear curves, choosing ruler tick spacing, and localized text lookup. They also
 * normalize a TelrevanFile's sync data, turn cue labels into marks, rescale everything when a
 * file's sound is replaced, and handle window focus and closing. The shared state is small:
 * localized message collections are cached per type name, and ClearFocus caches one window and its
 * buttons on first use. ChangeVoice indexes the last turning point of every sync and reads old
 * action slots by rescaled index, so it relies on the shape that FormatArrange establishes: at
 * least one turning point and action data spanning the sample range.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Globalization;
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.Quick_IO.Factory
{
    /// <summary>
    /// All members are static; state kept between calls lives only in the three static fields.
    /// </summary>
    internal static class GuiFactory
    {
        /// <summary>
        /// Cache for GetText&lt;T&gt;(T), keyed by a type's full name plus a trailing dot. Each
        /// entry is created on first use and never removed; its culture is switched in place rather
        /// than rebuilt.
        /// </summary>
        private static readonly Dictionary<string, MessageCollection> collections = new Dictionary<string, MessageCollection>();

        /// <summary>
        /// Falls back to white when the converter returns something that is not a Color. An
        /// exception thrown by the converter for an unparseable string is not caught here.
        /// </summary>
        internal static Color StringToColor(this string data)
        {
            if (ColorConverter.ConvertFromString(data) is Color color)
            {
                return color;
            }

            return Colors.White;
        }

        /// <summary>
        /// Treats the string as a resource name in the project's resource manager and returns null
        /// when no stream resource has that name. Either decode size may be given alone, in which
        /// case WPF scales the other dimension to keep the aspect ratio.
        /// </summary>
        internal static BitmapImage StringToBitmapImage(this string data, int? decodePixelHeight = null, int? decodePixelWidth = null)
        {
            if (Properties.Resources.ResourceManager.GetStream(data) is UnmanagedMemoryStream stream)
            {
                BitmapImage bitmapImage = new BitmapImage();

                // StreamSource and the decode sizes only take effect when set between BeginInit
                // and EndInit, so this order must be kept.
                bitmapImage.BeginInit();

                bitmapImage.StreamSource = stream;

                if (decodePixelHeight is not null)
                {
                    bitmapImage.DecodePixelHeight = decodePixelHeight.Value;
                }

                if (decodePixelWidth is not null)
                {
                    bitmapImage.DecodePixelWidth = decodePixelWidth.Value;
                }

                bitmapImage.EndInit();

                return bitmapImage;
            }

            return null;
        }

        /// <summary>
        /// Returns null both for objects that are not dependency objects and, through
        /// Window.GetWindow, for elements not hosted in a window.
        /// </summary>
        internal static Window GetWindow(this object obj)
        {
            if (obj is DependencyObject dependencyObject)
            {
                return Window.GetWindow(dependencyObject);
            }

            return null;
        }

        /// <summary>
        /// Turns a point (x, y) on the palette into colour components, using curves that map an
        /// angle key to a value. Note that the angleRotation out parameter ends up holding the hue
        /// read from hueArray, not the geometric angle. In BellMode the value also depends on the
        /// distance from the centre; otherwise it depends on the angle alone.
        /// </summary>
        internal static void CalculateHSV(IList<KeyValuePair<ushort, double>> hueArray, IList<KeyValuePair<ushort, double>> saturationArray, IList<KeyValuePair<ushort, double>> valueArray, IDictionary<ushort, KeyValuePair<ushort, double>[]> multiValueArrays, ushort[] valueArrays, double x, double y, Point centerPoint, CirclePaletteColorType type, double minSize, out double angleRotation, out double saturation, out double value)
        {
            Point point = new Point(x, y);

            // The deltas are centre minus point, so they point from the pointer back toward the
            // centre; the angle conversion below is built around that sign.
            double deltaX = centerPoint.X - point.X;
            double deltaY = centerPoint.Y - point.Y;

            // Angle conversion traced with screen y growing downward: a point above the centre
            // gives atan2 = 90°, then 360 - 90 = 270, then +90 = 360, wrapping to 0. A point to
            // the left gives 0 → 0 → 90; below gives 180; right gives 270. So angles run 0 to 360
            // counter-clockwise on screen, starting at the top.
            double degree = Math.Atan2(deltaY, deltaX);

            angleRotation = degree / Math.PI * 180D;

            // Brings atan2's range (-180, 180] into [0, 360) before the direction is flipped.
            if (angleRotation < 0)
            {
                angleRotation += 360;
            }

            // An angle of exactly 0 is left alone here; flipping it would give 360 instead of 0.
            if (angleRotation > 0)
            {
                angleRotation = 360D - angleRotation;
            }

            // Rotates so that 0 lands at the top; the following check wraps 360 and above back
            // into [0, 360).
            angleRotation += 90D;

            if (angleRotation >= 360D)
            {
                angleRotation -= 360D;
            }

            // Saturation and value are clamped to [0, 1] and hue to [0, 360], through the max/min
            // arguments passed to GetValue.
            saturation = GetValue(saturationArray, angleRotation, 1.0D, 0.0D);

            if (type == CirclePaletteColorType.BellMode)
            {
                // Radial distance is scaled so that half of minSize maps to 220. For example, with
                // minSize 400 a point 100 away gives 100 / 400 * 2 * 220 = 110. Anything past the
                // rim is capped at 220 just below.
                double distance = Math.Sqrt(Math.Pow(deltaX, 2) + Math.Pow(deltaY, 2)) / minSize * 2D;

                distance *= 220D;

                if (distance > 220.0D)
                {
                    distance = 220.0D;
                }

                // valueArrays lists the ring radii, each keying a curve in multiValueArrays. With
                // no radii the overload falls back to valueArray, scaled by distance.
                value = GetValue(multiValueArrays, valueArray, valueArrays, angleRotation, distance, 1.0D, 0.0D);
            }
            else
            {
                value = GetValue(valueArray, angleRotation, 1.0D, 0.0D);
            }

            // Hue is read last because angleRotation is still needed as the lookup angle for
            // saturation and value.
            angleRotation = GetValue(hueArray, angleRotation, 360.0D, 0.0D);
        }

        /// <summary>
        /// Piecewise-linear lookup. It takes the first entry from index 1 whose key is at or below
        /// the angle and interpolates between that entry and the one before it. With keys in
        /// descending order this is the segment that contains the angle. For example, keys 180→0.2
        /// and 90→0.6 at angle 135 give (0.2 - 0.6) / 90 * 45 + 0.6 = 0.4.
        /// </summary>
        private static double GetValue(IList<KeyValuePair<ushort, double>> lists, double angleRotation, double maxValue, double minValue)
        {
            double localValue = 0;

            // Returns 0 when the list has fewer than two entries or no key is at or below the
            // angle. Neighbouring keys must differ, or the slope divides by zero.
            for (int i = 1; i < lists.Count; i++)
            {
                if (angleRotation >= lists[i].Key)
                {
                    localValue = (lists[i - 1].Value - lists[i].Value) / (lists[i - 1].Key - lists[i].Key) * (angleRotation - lists[i].Key) + lists[i].Value;

                    if (localValue > maxValue)
                    {
                        localValue = maxValue;
                    }

                    if (localValue < minValue)
                    {
                        localValue = minValue;
                    }

                    break;
                }
            }

            return localValue;
        }

        /// <summary>
        /// Two-dimensional lookup. It finds the first ring radius at or below the distance and
        /// reads that ring's curve at the angle. When there is a larger ring before it in the list,
        /// it also reads that ring and interpolates linearly in distance between the two. With
        /// radii in descending order these are the rings just inside and just outside the point.
        /// </summary>
        private static double GetValue(IDictionary<ushort, KeyValuePair<ushort, double>[]> multiValueArrays, IList<KeyValuePair<ushort, double>> valueArray, IList<ushort> lists, double angleRotation, double distance, double maxValue, double minValue)
        {
            double localValue = 0;

            if (lists.Count != 0)
            {
                // When the distance is below every radius nothing matches and the result stays 0.
                for (int j = 0; j < lists.Count; j++)
                {
                    if (distance >= lists[j])
                    {
                        double ringValue = 0;

                        // Each listed radius must be a key in multiValueArrays; the dictionary
                        // indexer throws otherwise.
                        KeyValuePair<ushort, double>[] localKVArray = multiValueArrays[lists[j]];

                        for (int i = 1; i < localKVArray.Length; i++)
                        {
                            if (angleRotation >= localKVArray[i].Key)
                            {
                                ringValue = (localKVArray[i - 1].Value - localKVArray[i].Value) / (localKVArray[i - 1].Key - localKVArray[i].Key) * (angleRotation - localKVArray[i].Key) + localKVArray[i].Value;

                                if (ringValue > maxValue)
                                {
                                    ringValue = maxValue;
                                }

                                if (ringValue < minValue)
                                {
                                    ringValue = minValue;
                                }

                                break;
                            }
                        }

                        // Example: radii [220, 110], distance 165, inner ring value 0.8, outer
                        // ring value 0.4. Then (0.4 - 0.8) / (220 - 110) * (165 - 110) + 0.8 =
                        // 0.6.
                        if (j != 0)
                        {
                            double outerRingValue = 0;

                            localKVArray = multiValueArrays[lists[j - 1]];

                            for (int i = 1; i < localKVArray.Length; i++)
                            {
                                if (angleRotation >= localKVArray[i].Key)
                                {
                                    outerRingValue = (localKVArray[i - 1].Value - localKVArray[i].Value) / (localKVArray[i - 1].Key - localKVArray[i].Key) * (angleRotation - localKVArray[i].Key) + localKVArray[i].Value;

                                    if (outerRingValue > maxValue)
                                    {
                                        outerRingValue = maxValue;
                                    }

                                    if (outerRingValue < minValue)
                                    {
                                        outerRingValue = minValue;
                                    }

                                    break;
                                }
                            }

                            localValue = (outerRingValue - ringValue) / (lists[j - 1] - lists[j]) * (distance - lists[j]) + ringValue;
                        }
                        else
                        {
                            // A distance at or beyond the first (largest) radius has no outer
                            // ring, so it takes that ring's value unchanged.
                            localValue = ringValue;
                        }

                        if (localValue > maxValue)
                        {
                            localValue = maxValue;
                        }

                        if (localValue < minValue)
                        {
                            localValue = minValue;
                        }

                        break;
                    }
                }
            }
            else
            {
                // Without rings, the angle curve gives the value at the rim, and the distance
                // pulls it linearly toward 1 at the centre.
                for (int i = 1; i < valueArray.Count; i++)
                {
                    if (angleRotation >= valueArray[i].Key)
                    {
                        localValue = (valueArray[i - 1].Value - valueArray[i].Value) / (valueArray[i - 1].Key - valueArray[i].Key) * (angleRotation - valueArray[i].Key) + valueArray[i].Value;

                        // At distance 0 this gives 1 and at distance 220, the edge of the wheel,
                        // the curve value; the clamps below keep the result in range.
                        localValue = ((localValue - 1) * (distance / 220D)) + 1;

                        if (localValue > maxValue)
                        {
                            localValue = maxValue;
                        }

                        if (localValue < minValue)
                        {
                            localValue = minValue;
                        }

                        break;
                    }
                }
            }

            return localValue;
        }

        /// <summary>
        /// Extension form, chosen by value.GetText(). A static call GetText(value) with one
        /// argument binds to the overload below instead, because C# prefers the candidate that
        /// needs no default argument. The format string is used only for IFormattable values and is
        /// applied with the current thread's culture.
        /// </summary>
        internal static string GetText<T>(this T value, string formate = null)
        {
            // Enums take their description regardless of any format, so a format passed for an
            // enum is ignored.
            if (value.GetType().IsEnum)
            {
                return (value as Enum).GetDescription();
            }

            if (formate is not null && value is IFormattable formattableValue)
            {
                return formattableValue.ToString(formate, System.Threading.Thread.CurrentThread.CurrentCulture);
            }
            else
            {
                return String.Format("{0}", value);
            }
        }

        /// <summary>
        /// Picks the tick spacing for a ruler of the given length at zoom step range. First the
        /// leading digit of the length is kept at one power of ten lower. For 1234: distance grows
        /// 10 → 100 → 1000 → 10000, then (1234 / 1000) * 1000 = 1000, then / 10 = 100.
        /// </summary>
        internal static int GetRulerDistance(int length, int range)
        {
            int distance = 10;

            while (length > distance)
            {
                distance *= 10;
            }

            distance = (length / (distance / 10)) * (distance / 10);

            distance /= 10;

            // Each step deeper in the deltas table halves the spacing once. For 1234 with range
            // 154 (key 3), 100 is halved three times: 50, 25, 12.
            Dictionary<int, int> deltas = GetRulerDeltas(length);

            int count = 0;

            // An exact match uses that entry's key as the halving count.
            if (deltas.ContainsValue(range))
            {
                foreach (KeyValuePair<int, int> delta in deltas.Where(delta => delta.Value == range))
                {
                    count = delta.Key;
                    break;
                }
            }
            else
            {
                // Otherwise the first entry the dictionary enumerates with a smaller delta is
                // used, one step back. For 1234 with range 200 the table is {0:1233, 1:616, 2:308,
                // 3:154, …}; key 3 gives a count of 2, so the result is 25.
                foreach (KeyValuePair<int, int> delta in deltas.Where(delta => delta.Value < range))
                {
                    count = (delta.Key == 0) ? 0 : (delta.Key - 1);
                    break;
                }
            }

            // Halving stops at 1 so that integer division never turns a spacing of 1 into 0.
            while (count-- > 0 && distance != 1)
            {
                distance /= 2;
            }

            // Short lengths can yield 0; for example, length 5 gives 5 / 10 = 0. Returning 1 keeps
            // the spacing at least one unit.
            if (distance == 0)
            {
                return 1;
            }

            return distance;
        }

        /// <summary>
        /// True when range equals the delta stored under the highest key, which is the smallest,
        /// most-halved delta in the table.
        /// </summary>
        internal static bool IsMaxRulerDelta(int length, int range)
        {
            Dictionary<int, int> deltas = GetRulerDeltas(length);

            return deltas[deltas.Keys.Max()] == range;
        }

        /// <summary>
        /// length - 1 is the delta stored under key 0 in GetRulerDeltas, the coarsest step,
        /// covering the whole length.
        /// </summary>
        internal static bool IsMinRulerDelta(int length, int range)
        {
            return (length - 1) == range;
        }

        /// <summary>
        /// Key 0 holds length - 1; each next key holds the previous delta halved by integer
        /// division, while that half is still at least 10. For 1234 this gives 1233, 616, 308, 154,
        /// 77, 38, 19. Lengths below 21 yield only key 0.
        /// </summary>
        internal static Dictionary<int, int> GetRulerDeltas(int length)
        {
            Dictionary<int, int> deltas = new Dictionary<int, int>()
            {
                { 0, length - 1 }
            };

            int delta = length - 1;

            while ((delta / 2) >= 10)
            {
                delta /= 2;

                deltas.Add(deltas.Count, delta);
            }

            return deltas;
        }

        /// <summary>
        /// Brings every sync of the file into a consistent shape. The turning points start at
        /// sample 0, end at SampleCount - 1 and have strictly increasing, unique samples, and the
        /// action data has exactly SampleCount entries.
        /// </summary>
        internal static void FormatArrange(this TelrevanFile telrevanFile)
        {
            foreach (var sync in telrevanFile.Syncs)
            {
                // Sort uses TelrevanNode's own ordering; the strict-increase check below is still
                // run afterwards.
                sync.Value.DataTurningPoints.Sort();

                // An empty list becomes a flat line at level 0 spanning the whole sample range.
                if (sync.Value.DataTurningPoints.Count == 0)
                {
                    sync.Value.DataTurningPoints.Add(new TelrevanNode(0, 0));
                    sync.Value.DataTurningPoints.Add(new TelrevanNode(telrevanFile.Format.SampleCount - 1, 0));
                }
                else
                {
                    // Error when the endpoints are missing. The loop below also flags any sample
                    // not strictly greater than the one before, which catches duplicates.
                    bool formateError = sync.Value.DataTurningPoints[0].Sample != 0 || sync.Value.DataTurningPoints[sync.Value.DataTurningPoints.Count - 1].Sample != (telrevanFile.Format.SampleCount - 1);

                    if (!formateError)
                    {
                        long before = -1;

                        foreach (var point in sync.Value.DataTurningPoints)
                        {
                            if (point.Sample <= before)
                            {
                                formateError = true;

                                break;
                            }

                            before = point.Sample;
                        }
                    }

                    if (formateError)
                    {
                        // Repair keeps in-range points and, for each sample value, only the first
                        // occurrence, which GroupBy returns in first-appearance order. The kept
                        // points are cloned, so the new list does not share nodes with the old
                        // one.
                        List<TelrevanNode> points = sync.Value.DataTurningPoints.Where(point => point.Sample >= 0 && point.Sample <= (telrevanFile.Format.SampleCount - 1)).GroupBy(point => point.Sample).Select(group => group.First().Clone()).ToList();

                        // When every point was out of range, the sync is reset to the same flat
                        // level-0 line as the empty case.
                        if (points.Count == 0)
                        {
                            points.Add(new TelrevanNode(0, 0));
                            points.Add(new TelrevanNode(telrevanFile.Format.SampleCount - 1, 0));
                        }
                        else
                        {
                            // Missing endpoints are added at level 0; the existing points between
                            // them keep their levels.
                            if (points[0].Sample != 0)
                            {
                                points.Insert(0, new TelrevanNode(0, 0));
                            }

                            if (points[points.Count - 1].Sample != (telrevanFile.Format.SampleCount - 1))
                            {
                                points.Add(new TelrevanNode(telrevanFile.Format.SampleCount - 1, 0));
                            }
                        }

                        sync.Value.DataTurningPoints = points;
                    }
                }

                // Action data is trimmed from the end, or padded, to exactly one entry per sample.
                if (sync.Value.SignalActionData.Count != telrevanFile.Format.SampleCount)
                {
                    if (sync.Value.SignalActionData.Count > telrevanFile.Format.SampleCount)
                    {
                        while (sync.Value.SignalActionData.Count > telrevanFile.Format.SampleCount)
                        {
                            sync.Value.SignalActionData.RemoveAt(sync.Value.SignalActionData.Count - 1);
                        }
                    }
                    else
                    {
                        // The same block instance is added to every padded slot, so all of those
                        // slots share one object.
                        NormalSignalActionBlock block = new NormalSignalActionBlock(0, 0, 0);

                        while (sync.Value.SignalActionData.Count < telrevanFile.Format.SampleCount)
                        {
                            sync.Value.SignalActionData.Add(block);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each step is null-conditional, so a missing provider, document or matching node gives an
        /// empty string instead of throwing.
        /// </summary>
        internal static string GetXmlDataProviderString(this System.Windows.Data.XmlDataProvider xmlDataProvider, string xpath)
        {
            return xmlDataProvider?.Document?.SelectSingleNode(xpath)?.InnerText ?? String.Empty;
        }

        /// <summary>
        /// Reads the application resource "XmlLanguageDataProvider". The "//" prefix makes the
        /// XPath match the node name anywhere in the document.
        /// </summary>
        internal static string GetXmlDataProviderString(string xpath)
        {
            return ((System.Windows.Data.XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"]).GetXmlDataProviderString($"//{xpath}");
        }

        /// <summary>
        /// Maps a type-name prefix, in the same form GetText&lt;T&gt;(T) builds (full name plus a
        /// dot), to that type's message resources for en-US, zh-CN and zh-TW. An unknown prefix
        /// gets only an en-US entry holding an empty LangSettings document. For such types the
        /// message collection has no items, so GetText falls back to descriptions or ToString.
        /// </summary>
        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            return value switch
            {
                nameof(Quaneno) + "." + nameof(Quick_IO) + "." + nameof(Core) + "." + nameof(Core.MenuItemType) + "." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Quick_IO) + "." + nameof(Core) + "." + nameof(Core.MenuItemType) + ".ToolBarToolTip." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_ToolBarToolTip_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_ToolBarToolTip_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_ToolBarToolTip_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Quick_IO) + "." + nameof(Core) + "." + nameof(Core.MenuItemType) + ".ToolTip." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_ToolTip_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_ToolTip_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QuickIO_Core_MenuItemType_ToolTip_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Quick_IO) + "." + nameof(Core) + "." + nameof(Core.ViewType) + "." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QuickIO_Core_ViewType_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_QuickIO_Core_ViewType_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QuickIO_Core_ViewType_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Audio) + "." + nameof(Audio.Telrevan) + "." + nameof(Audio.Telrevan.LevelType) + "." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_Audio_Telrevan_LevelType_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_Audio_Telrevan_LevelType_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_Audio_Telrevan_LevelType_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Audio) + "." + nameof(Audio.Telrevan) + "." + nameof(Audio.Telrevan.ColorType) + "." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_Audio_Telrevan_ColorType_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_Audio_Telrevan_ColorType_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_Audio_Telrevan_ColorType_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Audio) + "." + nameof(Audio.Telrevan) + "." + nameof(Audio.Telrevan.LineType) + "." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QuickIO_Core_LineType_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_QuickIO_Core_LineType_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QuickIO_Core_LineType_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Audio) + "." + nameof(Audio.Telrevan) + "." + nameof(Audio.Telrevan.InitialType) + "." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_Audio_Telrevan_InitialType_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_Audio_Telrevan_InitialType_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_Audio_Telrevan_InitialType_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Quick_IO) + "." + nameof(Core) + "." + "FilenameTemplateSourceType" + "." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QuickIO_Core_FilenameTemplateSourceType_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_QuickIO_Core_FilenameTemplateSourceType_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QuickIO_Core_FilenameTemplateSourceType_Message_zh_TW } },
                nameof(Quaneno) + "." + nameof(Quick_IO) + "." + "Ui" + "." => new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QuickIO_Ui_Language_en_US }, { "zh-CN", Properties.Resources.Quaneno_QuickIO_Ui_Language_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QuickIO_Ui_Language_zh_TW } },
                _ => new Dictionary<string, string>() { { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />" } },
            };
        }

        /// <summary>
        /// Localized text for a value, looked up by its ToString() in the message collection for
        /// its type.
        /// </summary>
        internal static string GetText<T>(T value)
        {
            string key = value.GetType().FullName + ".";

            // The collection is built on first use for each type and reused on later calls.
            if (!collections.ContainsKey(key))
            {
                collections.Add(key, new MessageCollection(key.GetResourcesString()));
            }

            // Compares by LCID, so a change of the thread culture at run time is picked up on the
            // next call, without rebuilding the collection.
            if (collections[key].CultureInfo == null || collections[key].CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
            {
                collections[key].ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
            }

            if (collections[key].Items.ContainsKey(value.ToString()))
            {
                return collections[key].Items[value.ToString()];
            }
            else
            {
                // Values without a localized entry fall back to the enum description, or to plain
                // ToString for other types.
                if (value.GetType().IsEnum)
                {
                    return (value as Enum).GetDescription();
                }
                else
                {
                    return value.ToString();
                }
            }
        }

        /// <summary>
        /// Merges marks derived from the file's cue points into a copy of its existing marks, then
        /// returns them sorted. The second tuple item is the number of the last mark added, or
        /// lastNumber when none was added.
        /// </summary>
        internal static Tuple<List<Quaneno.Audio.Telrevan.Mark>, ushort> ConvertCueToMark(TelrevanFile telrevanFile, ushort maxMarkNumber = 255, ushort lastNumber = 1)
        {
            ushort localLastNumber = lastNumber;

            List<Quaneno.Audio.Telrevan.Mark> markList = telrevanFile.Marks.ToList();

            // With Gui.Settings.TORVINIA set, cue labels are parsed here; otherwise the conversion
            // is delegated to AudioManager.
            if (Gui.Settings.TORVINIA)
            {
                // Accepted label forms: "M" followed by two or more "e<number>" groups at the
                // start (DOMAIN1); a single "e<number>" at the start (DOMAIN2); or "(<number>)" or
                // "(<number>,<number>)" at the end, where only the first number is kept (DOMAIN3).
                // For example, "Me3e4" gives DOMAIN1 = "e3e4".
                Regex markReferExp = new Regex(@"^(M(?<DOMAIN1>(e[\d]+){2,})|(?<DOMAIN2>(e[\d]+)))|(\((?<DOMAIN3>[\d]+)(,[\d]+)?\))$");

                Regex temValue = new Regex(@"e?([\d]+)");

                foreach (WaveCuePoint wavecue in telrevanFile.CuePoints)
                {
                    Match match = markReferExp.Match(wavecue.Label);

                    if (match.Success)
                    {
                        string tem = String.Empty;

                        if (match.Groups["DOMAIN1"].Success)
                        {
                            tem = match.Groups["DOMAIN1"].Value;
                        }

                        if (match.Groups["DOMAIN2"].Success)
                        {
                            tem = match.Groups["DOMAIN2"].Value;
                        }

                        if (match.Groups["DOMAIN3"].Success)
                        {
                            tem = match.Groups["DOMAIN3"].Value;
                        }

                        // Every number in the captured text becomes a mark. The marks are placed
                        // on consecutive samples starting at the cue position, so "Me3e4" at
                        // position 1000 gives mark 3 at 1000 and mark 4 at 1001.
                        match = temValue.Match(tem);

                        if (match.Success)
                        {
                            int jointCout = 0;

                            while (match.Success)
                            {
                                ushort refNumber;

                                int position = wavecue.Position + jointCout;

                                // A number that does not fit a ushort becomes 1.
                                if (!ushort.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("en-US"), out refNumber))
                                {
                                    refNumber = 1;
                                }

                                // Numbers above maxMarkNumber are skipped. The offset still
                                // advances for them, so later numbers keep their places.
                                if (refNumber <= maxMarkNumber)
                                {
                                    // A mark already at this position with a different number is
                                    // replaced. One with the same number is kept, and the All
                                    // check below stops a duplicate from being added.
                                    Quaneno.Audio.Telrevan.Mark mark = markList.FirstOrDefault(mark => mark.Position == position && mark.Number != refNumber);

                                    if (mark is not null)
                                    {
                                        markList.Remove(mark);
                                    }

                                    // Positions past the end of the sample data are dropped.
                                    if (position < telrevanFile.SampleDatas.Length && markList.All(mark => mark.Position != position))
                                    {
                                        markList.Add(new Audio.Telrevan.Mark((uint)position, refNumber));

                                        localLastNumber = refNumber;
                                    }
                                }

                                match = match.NextMatch();

                                jointCout++;
                            }
                        }
                    }
                }
            }
            else
            {
                // The AudioManager result is appended without checking for marks that already
                // exist at the same positions.
                Tuple<List<Quaneno.Audio.Telrevan.Mark>, ushort> result = Audio.AudioManager.ConvertCueToMark(telrevanFile, maxMarkNumber);

                markList.AddRange(result.Item1);

                // The last number is taken from the delegate only when it returned at least one
                // mark.
                if (result.Item1.Count != 0)
                {
                    localLastNumber = result.Item2;
                }
            }

            // Sorting uses Mark's own ordering.
            markList.Sort();

            return new Tuple<List<Quaneno.Audio.Telrevan.Mark>, ushort>(markList, localLastNumber);
        }

        /// <summary>
        /// Replaces the sound of telrevanFile and rescales marks, turning points, action data and sync
        /// rates to the new length and sample rate.
        /// </summary>
        internal static void ChangeVoice(TelrevanFile telrevanFile, IRawAudioSource audioSource, bool convertCueToMark = true, bool signalActionChamge = false)
        {
            // Old length and sample rate are captured before the file is overwritten; every
            // rescaling below compares against them.
            int sampleLength = telrevanFile.SampleDatas.Length;

            int rate = telrevanFile.Format.SamplesPerSecond;

            telrevanFile.SampleDatas = audioSource.SampleDatas;

            telrevanFile.Format = audioSource.Format;

            telrevanFile.CuePoints = audioSource.CuePoints;

            // Marks keep their relative place. With an old length of 1000 and a new length of
            // 2000, a mark at 250 moves to 500. When two marks land on the same sample, the first
            // one is kept.
            if (sampleLength != telrevanFile.SampleDatas.Length)
            {
                var marks = telrevanFile.Marks.ToArray();

                telrevanFile.Marks.Clear();

                foreach (var mark in marks)
                {
                    double localPosition = Math.Round((double)mark.Position * telrevanFile.SampleDatas.Length / sampleLength, MidpointRounding.AwayFromZero);

                    if (localPosition > uint.MaxValue)
                    {
                        localPosition = uint.MaxValue;
                    }

                    if (localPosition < 0)
                    {
                        localPosition = 0;
                    }

                    uint position = Convert.ToUInt32(localPosition);

                    if (telrevanFile.Marks.All(localMark => localMark.Position != position))
                    {
                        telrevanFile.Marks.Add(new Audio.Telrevan.Mark(position, mark.Number));
                    }
                }
            }

            // Replacing the collection first makes ConvertCueToMark start from an empty list. The
            // marks then come only from the new source's cue points, and the rescaled marks above
            // are discarded.
            if (convertCueToMark)
            {
                telrevanFile.Marks = new System.Collections.ObjectModel.ObservableCollection<Audio.Telrevan.Mark>();

                telrevanFile.Marks = new System.Collections.ObjectModel.ObservableCollection<Audio.Telrevan.Mark>(ConvertCueToMark(telrevanFile).Item1);
            }

            // Shared across all syncs, so a block referenced from several syncs gets ChangeLength
            // only once.
            List<ISignalActionBlock> localBlocks = new List<ISignalActionBlock>();

            foreach (var sync in telrevanFile.Syncs)
            {
                if (sampleLength != telrevanFile.SampleDatas.Length)
                {
                    // Maps the old last turning point onto the new last sample. With the last
                    // point at 999 and a new length of 2000, the factor is 1999 / 999 ≈ 2.001.
                    double rateRegulation = (double)(telrevanFile.SampleDatas.Length - 1) / sync.Value.DataTurningPoints[sync.Value.DataTurningPoints.Count - 1].Sample;

                    List<TelrevanNode> localList = new List<TelrevanNode>();

                    // order records whether the previous point was already added in scaled form. A
                    // step edge then adds its earlier point only when that point was not already
                    // added.
                    bool order = false;

                    for (int i = 0; i < sync.Value.DataTurningPoints.Count; i++)
                    {
                        if (localList.Count == 0)
                        {
                            localList.Add(sync.Value.DataTurningPoints[i].Clone());

                            order = true;
                        }
                        else if (Math.Abs(sync.Value.DataTurningPoints[i].Sample - sync.Value.DataTurningPoints[i - 1].Sample) == 1)
                        {
                            // Points exactly one sample apart form a vertical step. The step stays
                            // one sample wide: the earlier point is scaled, and the later one is
                            // placed right after the last added point instead of being stretched.
                            if (!order)
                            {
                                int data = Convert.ToInt32(Math.Round(sync.Value.DataTurningPoints[i - 1].Sample * rateRegulation, MidpointRounding.AwayFromZero));

                                if (data > localList[localList.Count - 1].Sample && data < telrevanFile.SampleDatas.Length)
                                {
                                    localList.Add(new TelrevanNode(data, sync.Value.DataTurningPoints[i - 1].Level));
                                }
                            }

                            if ((localList[localList.Count - 1].Sample + 1) < telrevanFile.SampleDatas.Length)
                            {
                                localList.Add(new TelrevanNode(localList[localList.Count - 1].Sample + 1, sync.Value.DataTurningPoints[i].Level));
                            }

                            order = false;
                        }
                        else
                        {
                            // Ordinary points are scaled and kept only if they stay strictly after
                            // the last added point and inside the new sample range.
                            int data = Convert.ToInt32(Math.Round(sync.Value.DataTurningPoints[i].Sample * rateRegulation, MidpointRounding.AwayFromZero));

                            if (data > localList[localList.Count - 1].Sample && data < telrevanFile.SampleDatas.Length)
                            {
                                localList.Add(new TelrevanNode(data, sync.Value.DataTurningPoints[i].Level));
                            }

                            order = true;
                        }
                    }

                    // The list always ends on the new last sample, carrying the old final level.
                    if (localList[localList.Count - 1].Sample != telrevanFile.SampleDatas.Length - 1)
                    {
                        localList.Add(new TelrevanNode(telrevanFile.SampleDatas.Length - 1, sync.Value.DataTurningPoints[sync.Value.DataTurningPoints.Count - 1].Level));
                    }

                    AlgorithmUtil.ArrangeNodes(localList);

                    telrevanFile.Syncs[sync.Key].DataTurningPoints = localList;

                    // Resampled by nearest old slot. With a factor of about 2.001, new slot 1000
                    // reads old slot round(1000 / 2.001) = 500.
                    List<ISignalActionBlock> localSignalActionData = new ISignalActionBlock[telrevanFile.SampleDatas.Length].ToList();

                    for (int i = 0; i < localSignalActionData.Count; i++)
                    {
                        localSignalActionData[i] = sync.Value.SignalActionData[Convert.ToInt32(Math.Round(i / rateRegulation, MidpointRounding.AwayFromZero))];

                        // With signalActionChamge set, each distinct block is told the old and new
                        // lengths once, even though many slots share it.
                        if (signalActionChamge && !localBlocks.Contains(localSignalActionData[i]))
                        {
                            localSignalActionData[i].ChangeLength(sampleLength, telrevanFile.SampleDatas.Length);

                            localBlocks.Add(localSignalActionData[i]);
                        }
                    }

                    telrevanFile.Syncs[sync.Key].SignalActionData = localSignalActionData;
                }

                // The sync rate follows the sample-rate change proportionally; for example, moving
                // from 22050 to 44100 doubles a rate of 30 to 60. This runs even when the length
                // did not change.
                if (telrevanFile.Format.SamplesPerSecond != rate)
                {
                    sync.Value.Rate = (telrevanFile.Format.SamplesPerSecond * sync.Value.Rate) / rate;
                }
            }
        }

        /// <summary>
        /// Filled by the first ClearFocus call that finds them, then reused. Once set, they are not
        /// looked up again, even if another panel is passed later.
        /// </summary>
        private static List<ImageTextButton> BUTTONS = null;
        private static Window WINDOW = null;

        /// <summary>
        /// Runs synchronously on the window's dispatcher at Send priority. It clears keyboard
        /// focus, focuses the window itself, then clears the logically focused element in every
        /// cached button's focus scope, so no button stays focused.
        /// </summary>
        internal static void ClearFocus(DependencyObject panel)
        {
            if (WINDOW is null)
            {
                WINDOW = panel?.GetWindow();
            }

            if (BUTTONS is null)
            {
                BUTTONS = WINDOW?.GetFirstChildOfTypes<Gui.ControlPanel>()?.GetChildOfTypes<ImageTextButton>();
            }

            WINDOW?.Dispatcher?.Invoke(() =>
            {
                System.Windows.Input.Keyboard.ClearFocus();

                _ = WINDOW?.Focus();

                // Logical focus is kept per focus scope, so clearing keyboard focus alone would
                // leave each scope remembering its button.
                foreach (DependencyObject element in BUTTONS?.Select(System.Windows.Input.FocusManager.GetFocusScope))
                {
                    System.Windows.Input.FocusManager.SetFocusedElement(element, null);
                }
            }, System.Windows.Threading.DispatcherPriority.Send);
        }

        /// <summary>
        /// Compares only red, green and blue; alpha is ignored, so colours differing only in
        /// opacity compare equal.
        /// </summary>
        internal static bool SolidColorBrushCompare(SolidColorBrush x, SolidColorBrush y) => x.Color.R == y.Color.R &&
                                                                                 x.Color.G == y.Color.G &&
                                                                                 x.Color.B == y.Color.B;

        /// <summary>
        /// Close is queued on each matching window's dispatcher rather than called directly, so
        /// this returns before the windows have closed.
        /// </summary>
        internal static void CloseWindow<T>() where T : Window
        {
            foreach (T window in System.Windows.Application.Current.Windows.OfType<T>())
            {
                window.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new System.Action(window.Close));
            }
        }
    }
}
