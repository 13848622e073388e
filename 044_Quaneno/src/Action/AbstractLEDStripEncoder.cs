/*
 * Holds the parts shared by the LED-strip format encoders, made generic over each format's own
 * configuration type. A subclass looks up its configuration with GetFullConfigure and puts file
 * channels into LED color order with GenerateSignals. It then builds output as GenerateHeader,
 * then the format byte from ActionEncodingLEDStripFormatConverter, then its own
 * GenerateInformation block. InsertMinVersion keeps the highest version needed per tool across
 * calls on the same dictionary. The explicit ILEDStripEncoder.Encode forwards to the internal
 * abstract Encode, so callers only reach the subclass's implementation.
 */
using Quaneno.Action.Core;
using Quaneno.Core;
using Quaneno.Signal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.Action
{
    abstract class AbstractLEDStripEncoder<T> : ILEDStripEncoder where T : AbstractLEDStripEncodingConfigure
    {
        #region private class
        internal static class ActionEncodingLEDStripFormatConverter
        {
            /// <summary>
            /// Maps each format to the single byte written right after the header; no format uses
            /// the value 3.
            /// </summary>
            private readonly static Dictionary<ActionEncodingLEDStripFormat, byte> COLLECTION = new Dictionary<ActionEncodingLEDStripFormat, byte>()
            {
                { ActionEncodingLEDStripFormat.SingleString, 0 },
                { ActionEncodingLEDStripFormat.SyncPlay, 1 },
                { ActionEncodingLEDStripFormat.ScrollingText, 2 },
                { ActionEncodingLEDStripFormat.POVPendulum, 4 },
            };


            private static ActionEncodingLEDStripFormat DEFAULT_VALUE => ActionEncodingLEDStripFormat.SingleString;

            /// <summary>
            /// Unknown formats fall back to SingleString, so this never throws for an enum
            /// value missing from the table.
            /// </summary>
            internal static byte Convert(ActionEncodingLEDStripFormat value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            /// <summary>
            /// Reverse lookup; a byte with no match, such as 3, decodes as SingleString.
            /// </summary>
            internal static ActionEncodingLEDStripFormat Convert(byte value)
            {
                // Values in the table are distinct, so the loop below can match at most one key.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var kvp in COLLECTION)
                        if (kvp.Value == value)
                            return kvp.Key;
                }
                return DEFAULT_VALUE;
            }
        }
        static class ActionEncodingColorOrderConverter
        {
            /// <summary>
            /// Each color order is spelled as three letter bytes. GenerateSignals only compares
            /// them by IndexOf, so all that matters is that the three letters in one array differ
            /// and that every order uses the same three.
            /// </summary>
            readonly static Dictionary<ActionEncodingColorOrder, byte[]> COLLECTION = new Dictionary<ActionEncodingColorOrder, byte[]>()
            {
                { ActionEncodingColorOrder.RGB, new byte[] { (byte)'D', (byte)'S', (byte)'C'} },
                { ActionEncodingColorOrder.RBG, new byte[] { (byte)'D', (byte)'C', (byte)'S'} },
                { ActionEncodingColorOrder.GBR, new byte[] { (byte)'S', (byte)'C', (byte)'D'} },
                { ActionEncodingColorOrder.GRB, new byte[] { (byte)'S', (byte)'D', (byte)'C'} },
                { ActionEncodingColorOrder.BGR, new byte[] { (byte)'C', (byte)'S', (byte)'D'} },
                { ActionEncodingColorOrder.BRG, new byte[] { (byte)'C', (byte)'D', (byte)'S'} },
            };

            static ActionEncodingColorOrder DEFAULT_VALUE => ActionEncodingColorOrder.RGB;

            /// <summary>
            /// An order missing from the table is treated as RGB.
            /// </summary>
            internal static byte[] Convert(ActionEncodingColorOrder value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
        }
        #endregion

        internal abstract LEDStripEncodingResult Encode(LEDStripFile file, LEDStripEncodingConfigure configure, IProgressHandler handler);

        /// <summary>
        /// Explicit interface member, so the encoder is reached through ILEDStripEncoder while the
        /// abstract Encode stays internal.
        /// </summary>
        LEDStripEncodingResult ILEDStripEncoder.Encode(LEDStripFile file, LEDStripEncodingConfigure configure, IProgressHandler handler) => this.Encode(file, configure, handler);

        internal List<byte> GenerateHeader()
        {
            var datas = new List<byte>();
            // BitConverter writes the int as four bytes in machine byte order, and the zero after
            // it makes a five-byte header.
            datas.AddRange(BitConverter.GetBytes(1230217836));
            datas.Add(0);
            return datas;
        }

        /// <summary>
        /// Both subclasses pass an empty list and 0 for the first two arguments and read only the
        /// configuration.
        /// </summary>
        internal abstract List<byte> GenerateInformation(List<SingleStringDataInformation> signals, byte controlCodeUnit, T configure);

        protected Dictionary<ActionEncodingColorOrder, byte[]> COLORORDERCOLLECTION = new Dictionary<ActionEncodingColorOrder, byte[]>();

        protected T GetFullConfigure(LEDStripEncodingConfigure configure)
        {
            // Returns null when the format has no entry or the entry is not of type T, because of
            // the `as` cast; callers throw ArgumentException on null.
            return configure.Configures.ContainsKey(configure.Format) ? configure.Configures[configure.Format] as T : default(T);
        }

        protected List<List<byte>> GenerateSignals(LEDStripFile file, ActionEncodingColorOrder fileColorOrder, ActionEncodingColorOrder ledColorOrder)
        {
            var result = new List<List<byte>>();
            if (fileColorOrder != ledColorOrder)
            {
                // correspondences[k] is the position in the file order of the k-th letter in the
                // LED order. Example: file RGB, LED GRB gives [1,0,2].
                var correspondences = new List<int>();
                var fileOrder = ActionEncodingColorOrderConverter.Convert(fileColorOrder).ToList<byte>();

                foreach (var c in ActionEncodingColorOrderConverter.Convert(ledColorOrder))
                    correspondences.Add(fileOrder.IndexOf(c));

                // Keys are used as flat channel indices, taken three per LED. Example with
                // correspondences [1,0,2]: key 4 is LED 1, slot 1, so (4/3)*3 + correspondences[1]
                // = 3 + 0 = 3, and output position 4 takes file signal 3. Output order follows
                // Keys enumeration.
                foreach (var index in file.Signals.Keys)
                    result.Add(file.Signals[(index / correspondences.Count) * correspondences.Count + correspondences[index % correspondences.Count]]);
            }
            else
            {
                // The same list objects from the file are added, not copies.
                foreach (var kvp in file.Signals)
                    result.Add(kvp.Value);
            }
            return result;
        }

        /// <summary>
        /// Replaces an entry only when the stored version compares lower than the new one, so
        /// repeated calls leave the maximum in place.
        /// </summary>
        protected static void InsertMinVersion(Dictionary<Tools.ToolId, ProductVersion> minVersion, Tools.ToolId id, ProductVersion version)
        {
            if (!minVersion.ContainsKey(id))
                minVersion.Add(id, version);
            else if (minVersion[id].CompareTo(version, false) < 0)
            {
                minVersion.Remove(id);
                minVersion.Add(id, version);
            }
        }
    }
}
