/*
 * Holds an envelope as a list of curve nodes and reads envelope files into the same node form.
 * Envelope owns one observable node collection. Its load, reset and sort methods clear and refill
 * that collection in place, so the same instance stays bound to Items throughout. EnvFileReader
 * checks a file's header, picks one of two binary layouts and rescales the raw coordinates with
 * fixed factors. Its CurveNodes can be handed to Envelope.Load, which copies each node into the
 * envelope's own collection.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Rules;
using Quaneno.Util;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Quaneno.QTone.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QTone.Core.Factory;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class Envelope : NotifyData
    {
        /// <summary>
        /// Every node added here is constructed with a reference to this same collection,
        /// Items.Value.
        /// </summary>
        public BaseOption<ObservableCollection<CurveNode>> Items { get; set; }
        public ListRuleOption<EnvelopeLengthType> EnvelopeLength { get; }

        public Envelope(ChipSeries series, RulesTable ruleTable, bool ruleEnable = true)
        {
            // The length option is rule-bound through ItemType.EnvelopeLength and starts at Mid.
            EnvelopeLength = new ListRuleOption<EnvelopeLengthType>(EnvelopeLengthType.Mid, true, series, ItemType.EnvelopeLength, ruleTable, ruleEnable);
            Items = new BaseOption<ObservableCollection<CurveNode>>(new ObservableCollection<CurveNode>(), true, series);

            // LoadDefault clears the collection again, so a new envelope ends up with the
            // eight-node default curve, not the two-node one.
            Initialization();
            LoadDefault();
        }

        /// <summary>
        /// Restores only the two-node curve from (0,127) to (255,0), not the eight-node default
        /// that the constructor leaves.
        /// </summary>
        public void Reset()
        {
            Initialization();
        }

        private void Initialization()
        {
            Items.Value.Clear();
            Items.Value.Add(new CurveNode(0, 127, Items.Value));
            Items.Value.Add(new CurveNode(Byte.MaxValue, 0, Items.Value));
        }

        /// <summary>
        /// Load default.
        /// </summary>
        public void LoadDefault()
        {
            // Eight nodes whose ordinate falls from 127 at abscissa 0 to 0 at abscissa 255, in
            // ascending abscissa order.
            Items.Value.Clear();
            Items.Value.Add(new CurveNode(0, 127, Items.Value));
            Items.Value.Add(new CurveNode(22, 90, Items.Value));
            Items.Value.Add(new CurveNode(47, 64, Items.Value));
            Items.Value.Add(new CurveNode(72, 45, Items.Value));
            Items.Value.Add(new CurveNode(95, 32, Items.Value));
            Items.Value.Add(new CurveNode(133, 19, Items.Value));
            Items.Value.Add(new CurveNode(180, 10, Items.Value));
            Items.Value.Add(new CurveNode(Byte.MaxValue, 0, Items.Value));
        }

        /// <summary>
        /// Copies only the coordinates into new nodes bound to this envelope's collection, so nodes
        /// from a reader's collection are not reused. An empty source leaves the envelope with no
        /// nodes.
        /// </summary>
        public void Load(ObservableCollection<CurveNode> nodes)
        {
            Items.Value.Clear();

            foreach (var item in nodes)
            {
                Items.Value.Add(new CurveNode(item.Abscissa, item.Ordinate, Items.Value));
            }
        }

        /// <summary>
        /// Appends at the end without re-sorting; call Sort afterwards if order by abscissa
        /// matters.
        /// </summary>
        public void Add(int abscissa, int ordinate)
        {
            Items.Value.Add(new CurveNode(abscissa, ordinate, Items.Value));
        }

        public void Sort(Comparison<CurveNode> comparison)
        {
            if (Items.Value.Count > 0)
            {
                // Sorts a copy and refills the same collection instance. Array.Sort is not stable,
                // so nodes the comparison treats as equal may swap places.
                var temps = Items.Value.ToArray();
                Array.Sort(temps, comparison);

                Items.Value.Clear();

                foreach (var item in temps)
                {
                    Items.Value.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Does all parsing in the constructor; after it returns, CurveNodes holds the result.
    /// </summary>
    class EnvFileReader
    {
        /// <summary>
        /// Nodes are bound to this reader's own collection; it stays empty when the header matches
        /// neither signature.
        /// </summary>
        internal ObservableCollection<CurveNode> CurveNodes { get; } = new ObservableCollection<CurveNode>();

        internal EnvFileReader(string filePath)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(new FileStream(filePath, FileMode.Open, FileAccess.Read)))
                {
                    // An empty file is reported as the E0100 fault before any read is attempted.
                    if (reader.BaseStream.Length == 0) throw new FaultException<ErrorCode>(ErrorCode.E0100, new Exception(MessageFactory.GetMessage(ErrorCode.E0100, filePath)));

                    reader.BaseStream.Position = 0x00;

                    // The first byte must equal a fixed marker value, otherwise the file is
                    // rejected with E0100.
                    if (reader.ReadByte() != 0x64) throw new FaultException<ErrorCode>(ErrorCode.E0100, new Exception(MessageFactory.GetMessage(ErrorCode.E0100, filePath)));

                    // Skips characters, decoded by the reader's default encoding, up to and
                    // including the first ';'. Reaching the end of the stream before a ';' is
                    // found raises E0100.
                    while (reader.ReadChar() != ';')
                    {
                        if (reader.BaseStream.Position >= reader.BaseStream.Length) throw new FaultException<ErrorCode>(ErrorCode.E0100, new Exception(MessageFactory.GetMessage(ErrorCode.E0100, filePath)));
                    }

                    // If fewer than six bytes remain, head is shorter and the signature checks
                    // below index past its end; that exception reaches the generic catch.
                    byte[] head = reader.ReadBytes(6);

                    // Only the first five bytes of head are compared in this branch.
                    if (!new byte[] { 0x89, 0xFB, 0xE9, 0x13, 0x4E }.Where((code, index) => head[index] != code).Any())
                    {
                        // Steps back one byte so that the sixth header byte is read again as the
                        // start of the next length-prefixed string.
                        reader.BaseStream.Position--;
                        // BinaryReader.ReadString reads a length-prefixed string, which is then
                        // parsed as decimal text. The first value is consumed here before the node
                        // count.
                        int len = int.Parse(reader.ReadString());

                        double span1;
                        double span2;

                        int nodeCount = int.Parse(reader.ReadString());

                        for (int i = 0; i < nodeCount; i++)
                        {
                            span1 = int.Parse(reader.ReadString());
                            span2 = int.Parse(reader.ReadString());

                            // Inverts and scales the raw y value, then halves it. For example,
                            // span2 = 217 gives (434 - 217) * 255 / 434 = 127.5, truncated to 127
                            // and halved to 63. span2 = 0 gives 127, and span2 = 434 gives 0.
                            var ordinate = (int)((434.00 - span2) * 255.00 / 434.00) / 2;
                            // Scales a raw x value in the range 0 to 746 onto 0 to 255. For
                            // example, span1 = 373 gives 127.5, truncated to 127.
                            var abscissa = (int)(span1 * 255.00 / 746.00);

                            this.CurveNodes.Add(new CurveNode(abscissa, ordinate, CurveNodes));
                        }
                    }
                    else if (!new byte[] { 0x05, 0x56, 0x31, 0x2E, 0x30, 0x30 }.Where((code, index) => head[index] != code).Any())
                    {
                        // In this layout the node count follows the header directly, and each node
                        // is two strings: x, then y.
                        int count = int.Parse(reader.ReadString());

                        int maxAbscissa = 0;

                        for (int i = 0; i < count; i++)
                        {
                            int abscissa = int.Parse(reader.ReadString());
                            int ordinate = int.Parse(reader.ReadString());

                            CurveNodes.Add(new CurveNode(abscissa, ordinate, CurveNodes));

                            if (abscissa > maxAbscissa) maxAbscissa = abscissa;
                        }

                        // Stretches the largest x value to just under 256. For example, a maximum
                        // of 511 gives a factor of 0.5, so 511 becomes 255. With no nodes the
                        // factor is 256, but nothing is scaled.
                        var span1 = 256.00 / (maxAbscissa + 1);
                        var span2 = 0.50;

                        for (int i = 0; i < count; i++)
                        {
                            // Each ordinate is halved and truncated; for example, 254 becomes 127.
                            CurveNodes[i].Abscissa = (int)(CurveNodes[i].Abscissa * span1);
                            CurveNodes[i].Ordinate = (int)(CurveNodes[i].Ordinate * span2);
                        }
                    }
                }
            }
            catch (FaultException<ErrorCode> fex)
            {
                // A fault raised above keeps its code and inner exception.
                throw new FaultException<ErrorCode>(fex.Code, fex.InnerException);
            }
            catch
            {
                // Any other failure, such as a missing file, an end-of-stream read or a
                // non-numeric string, becomes a plain Exception carrying the E0100 message.
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0100, filePath)); 
            }
        }
    }
}
