/*
 * Serializes product info, sections, per-page steps and pin assignments into a tagged binary
 * layout, and parses the same layout back into these properties. GetBinaryCode emits chunks that
 * are each a 4-byte ASCII tag, a 4-byte big-endian payload length and the payload.
 * ParseBinExternalData walks such a stream and hands each payload to the matching Parse method.
 * Inside payloads, each field is an id byte or byte pair, usually a 4-byte length, then the data;
 * GetTextData and GetIntegerData build these fields, and GetLength and GetText read them back.
 * Text encoding for every text field depends on ProductInfo.ProductVersion, so the version must be
 * known before text is encoded or decoded. Separate parsers unpack option bits, start addresses
 * and 8-byte table records into OptionInfo, StartRomAddress and TableRomSteps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Bin.Html;

namespace Quaneno.NorriTec.Core {
    public class BinInfo {
        public string FilePath { get; } = string.Empty;
        /// <summary>
        /// Raw table bytes that ParseTableRomData reads as consecutive 8-byte step records; its
        /// length should be a multiple of 8, or the last record indexes past the end.
        /// </summary>
        private readonly List<byte> tableRomData = new List<byte>();
        /// <summary>
        /// Distinct sentence numbers seen in the current BStp chunk; ParsePinStepsData clears it
        /// per chunk, and ParseBinExternalData adds its count to TotalSentence.
        /// </summary>
        private readonly List<Int32> sentenceNumbers = new List<Int32>();
        /// <summary>
        /// Number of steps parsed in the current BStp chunk, reset and summed into TotalStep the
        /// same way.
        /// </summary>
        private int stepCount = 0;
        /// <summary>
        /// Written as a single byte by a cast, so the fraction is dropped: 3.3 is stored as 3 and
        /// reads back as 3.0.
        /// </summary>
        public float VoltageNumber { get; set; }

        /// <summary>
        /// One text per page; GetBinAssignPinData writes one BPin chunk per entry, and
        /// ParseAssignPinData keeps the first text it reads for a page.
        /// </summary>
        public Dictionary<PageNames, string> AssignPins { get; set; } = new Dictionary<PageNames, string>();
        /// <summary>
        /// Steps grouped by page; parsing adds each step both here and to Steps, so the two hold
        /// the same step objects.
        /// </summary>
        public Dictionary<PageNames, Ny1BinStepCollection> PinSteps { get; set; } = new Dictionary<PageNames, Ny1BinStepCollection>();
        public List<byte> OptionRomData { get; } = new List<byte>();
        public List<byte> RomData { get; } = new List<byte>();
        public List<byte> StartRomData { get; } = new List<byte>();
        /// <summary>
        /// Filled by ParseStartRomData with one entry per byte pair, and -1 for a 0xFF 0xFF pair.
        /// </summary>
        public List<Int32> StartRomAddress { get; set; } = new List<Int32>();
        public List<Ny1BinSection> Sections { get; set; } = new List<Ny1BinSection>();
        public Ny1BinProductInfo ProductInfo { get; set; } = new Ny1BinProductInfo();
        /// <summary>
        /// Flat list of every step parsed from every BStp chunk, in stream order.
        /// </summary>
        public Ny1BinStepCollection Steps { get; } = new Ny1BinStepCollection();
        public NY1OptionInfo OptionInfo { get; set; } = new NY1OptionInfo();
        public List<TableRomStep> TableRomSteps { get; set; } = new List<TableRomStep>();

        /// <summary>
        /// Sum over BStp chunks of the distinct sentence numbers in each chunk, so a sentence used
        /// on two pages is counted twice.
        /// </summary>
        public int TotalSentence { get; private set; }
        public int TotalStep { get; private set; }

        /// <summary>
        /// Binf comes first because reading decodes text with the encoding chosen from
        /// ProductVersion, and that version is only set once the Binf chunk has been parsed. Text
        /// in the later chunks then decodes with the right encoding.
        /// </summary>
        public List<byte> GetBinaryCode() {
            List<byte> dataByteCode = new List<byte>();
            dataByteCode.AddRange(GetBinInformationData());
            dataByteCode.AddRange(GetBinSectionsData());
            dataByteCode.AddRange(GetBinStepsData());
            dataByteCode.AddRange(GetBinAssignPinData());
            return dataByteCode;
        }

        /// <summary>
        /// Each entry becomes its own BPin chunk: the tag, the length, then the page name as field
        /// 0xFF 0x07 and the assigned text as field 0xFF 0xC0. The tag goes straight into the
        /// output, while the fields are collected first so that their length can precede them. An
        /// empty dictionary yields no bytes.
        /// </summary>
        private IEnumerable<byte> GetBinAssignPinData() {
            var listBinAssignData = new List<byte>();
            foreach (var item in AssignPins) {
                var listAssignData = new List<byte>();
                listBinAssignData.AddRange(new byte[] { (byte)'B', (byte)'P', (byte)'i', (byte)'n' });
                listAssignData.AddRange(GetTextData(new byte[] { 0xff, 0x07 }, item.Key.ToString()));
                listAssignData.AddRange(GetTextData(new byte[] { 0xff, 0xc0 }, item.Value));
                listBinAssignData.AddRange(GetLengthData(listAssignData.Count));
                listBinAssignData.AddRange(listAssignData);
            }

            return listBinAssignData;
        }

        /// <summary>
        /// Builds the single Binf chunk. Fields 0x01 and 0x02 are length-prefixed text. Fields 0x03
        /// and 0x04 carry a fixed 0x01 size byte and one data byte, so each takes exactly 4 bytes;
        /// for example, voltage 3 with dimming on gives FF 03 01 03 FF 04 01 01.
        /// </summary>
        private IEnumerable<byte> GetBinInformationData() {
            var listBinInformationData = new List<byte>();
            var listInformationData = new List<byte>();
            listBinInformationData.AddRange(new byte[] { (byte)'B', (byte)'I', (byte)'n', (byte)'f' });
            listInformationData.AddRange(GetTextData(new byte[] { 0xff, 0x01 }, ProductInfo.Client));
            listInformationData.AddRange(GetTextData(new byte[] { 0xff, 0x02 }, ProductInfo.ProductVersion));
            listInformationData.AddRange(new byte[] { 0xff, 0x03 , 0x01});
            listInformationData.Add((byte)this.VoltageNumber);
            listInformationData.AddRange(new byte[] { 0xff, 0x04, 0x01 });
            listInformationData.Add(Convert.ToByte(OptionInfo.EnLightDimming));
            // The payload length is only known after every field is built, which is why the fields
            // collect in a separate list.
            listBinInformationData.AddRange(GetLengthData(listInformationData.Count));
            listBinInformationData.AddRange(listInformationData);
            return listBinInformationData;
        }

        /// <summary>
        /// Builds one BSec chunk that holds every section as an 0xF0 record: the marker, a 4-byte
        /// length, then name (0x30), length (0x31), start address (0x32) and ROM size (0x33), and
        /// the mute flag as 0x34 0x01 followed by 0 or 1. Long values are cast to Int32 before
        /// encoding. With no sections the chunk is still written, with length 0.
        /// </summary>
        private IEnumerable<byte> GetBinSectionsData() {
            var listBinSectionsData = new List<byte>();
            var listSectionsData = new List<byte>();
            listBinSectionsData.AddRange(new byte[] { (byte)'B', (byte)'S', (byte)'e', (byte)'c' });
            foreach (var item in Sections) {
                List<byte> sectionData = new List<byte>();
                var listSectionData = new List<byte>();
                listSectionData.AddRange(GetTextData(new byte[] { 0x30 }, item.SectionName));
                listSectionData.AddRange(GetIntegerData(new byte[] { 0x31 }, (Int32)item.Length));
                listSectionData.AddRange(GetIntegerData(new byte[] { 0x32 }, (Int32)item.StartAddress));
                listSectionData.AddRange(GetIntegerData(new byte[] { 0x33 }, (Int32)item.RomSize));
                listSectionData.AddRange(item.IsMute ? new byte[] { 0x34, 0x01, 0x01 } : new byte[] { 0x34, 0x01, 0x00 });
                sectionData.Add(0xf0);
                sectionData.AddRange(GetLengthData(listSectionData.Count));
                sectionData.AddRange(listSectionData);
                listSectionsData.AddRange(sectionData);

            }
            listBinSectionsData.AddRange(GetLengthData(listSectionsData.Count));
            listBinSectionsData.AddRange(listSectionsData);
            return listBinSectionsData;
        }

        /// <summary>
        /// Writes one BStp chunk per page: the page name as field 0xFF 0x07, then an 0xF1 record
        /// per step holding section name, section length, sentence (0xA0), play-time code (0xA1)
        /// and the output map as text (0xA2).
        /// </summary>
        private IEnumerable<byte> GetBinStepsData() {
            var listBinStepsData = new List<byte>();
            foreach (var item in PinSteps) {
                // The test reduces to skipping any page other than OKY_Page0 that has no steps;
                // OKY_Page0 is written even when it is empty, which produces a chunk containing
                // only its name.
                if (item.Key != PageNames.OKY_Page0 && (item.Key == PageNames.OKY_Page0 || item.Value.Count == 0))
                    continue;

                var lsitPinStepsData = new List<byte>();
                listBinStepsData.AddRange(new byte[] { (byte)'B', (byte)'S', (byte)'t', (byte)'p' });
                lsitPinStepsData.AddRange(GetTextData(new byte[] { 0xff, 0x07 }, item.Key.ToString()));
                foreach (var step in item.Value) {
                    List<byte> StepData = new List<byte>();
                    var listStepData = new List<byte>();
                    listStepData.AddRange(GetTextData(new byte[] { 0x30 }, step.SectionName));
                    listStepData.AddRange(GetIntegerData(new byte[] { 0x31 }, (Int32)step.SectionLength));
                    listStepData.AddRange(new byte[] { 0xa0, 0x01 });
                    // Only the low byte of Sentence is kept: 300 is stored as 44, so sentence
                    // numbers above 255 do not read back unchanged.
                    listStepData.Add((byte)step.Sentence);
                    listStepData.AddRange(new byte[] { 0xa1, 0x01 });
                    // Unrecognised play-time text is stored as code 0, which reads back as "x1".
                    listStepData.Add((byte)GetExtensionData(step.PlayTime));
                    var outputStatus = GetOutputStatusData(step.Outputs);
                    IEnumerable<byte> listOutputStatus = GetTextData(new byte[] { 0xa2 }, outputStatus);
                    listStepData.AddRange(listOutputStatus);
                    // Each step is wrapped as 0xF1 plus a 4-byte length, so the reader can cut the
                    // record out before parsing its fields.
                    StepData.Add(0xf1);
                    StepData.AddRange(GetLengthData(listStepData.Count));
                    StepData.AddRange(listStepData);
                    lsitPinStepsData.AddRange(StepData);
                }
                // This length covers the page-name field and every step record of the page.
                listBinStepsData.AddRange(GetLengthData(lsitPinStepsData.Count));
                listBinStepsData.AddRange(lsitPinStepsData);
            }
            return listBinStepsData;
        }

        /// <summary>
        /// Reverses GetExtensionData for the 2-bit play-time code: 0 to 3 map to x1, x2, x4 and x8,
        /// and any other code falls back to "x1".
        /// </summary>
        private static string GetExtension(Int32 index) {
            switch (index) {
                case 0:
                    return "x1";
                case 1:
                    return "x2";
                case 2:
                    return "x4";
                case 3:
                    return "x8";
            }
            return "x1";
        }

        /// <summary>
        /// The comparison ignores case, so "X4" gives 2 and reads back as lowercase "x4"; null or
        /// any other text gives 0.
        /// </summary>
        private static Int32 GetExtensionData(string extension) {
            if (string.Compare(extension, "x1", StringComparison.OrdinalIgnoreCase) == 0) {
                return 0;
            } else if (string.Compare(extension, "x2", StringComparison.OrdinalIgnoreCase) == 0) {
                return 1;
            } else if (string.Compare(extension, "x4", StringComparison.OrdinalIgnoreCase) == 0) {
                return 2;
            } else if (string.Compare(extension, "x8", StringComparison.OrdinalIgnoreCase) == 0) {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Reads the bytes as a big-endian unsigned number: i counts the shift down from the top
        /// byte while j walks forward through the list, so 00 00 01 02 gives 258. The uint cast
        /// stops a top byte of 0x80 or more from making the result negative, so FF FF FF FF gives
        /// 4294967295 instead of -1.
        /// </summary>
        private long GetLength(List<byte> lengthData) {
            long length = 0;
            for (int i = lengthData.Count - 1, j = 0; i >= 0 || j < lengthData.Count; i--, j++) {
                length |= (uint)(lengthData[j] << (8 * i));
            }
            return length;
        }

        /// <summary>
        /// BitConverter returns the four bytes in machine order, and reversing them gives most
        /// significant first on a little-endian machine: 258 becomes 00 00 01 02, and -1 becomes FF
        /// FF FF FF.
        /// </summary>
        private List<byte> GetLengthData(Int32 length) {
            List<byte> lengthData = new List<byte>();
            byte[] length4 = BitConverter.GetBytes(length);
            for (int i = length4.Length - 1; i > -1; i--) {
                lengthData.Add(length4[i]);
            }
            return lengthData;
        }

        /// <summary>
        /// Encodes an integer field as the id, then the value's size (always 4, written 00 00 00
        /// 04), then its 4 bytes. A one-byte id therefore takes 9 bytes: id 0x31 with 258 gives 31
        /// 00 00 00 04 00 00 01 02.
        /// </summary>
        private IEnumerable<byte> GetIntegerData(IEnumerable<byte> integerId, Int32 integer) {
            var listResults = new List<byte>();
            var lengthData = GetLengthData(integer);
            listResults.AddRange(integerId);
            listResults.AddRange(GetLengthData(lengthData.Count));
            listResults.AddRange(lengthData);
            return listResults;
        }

        /// <summary>
        /// Turns "A_1,B_0" into {A: "1", B: "0"}. Items without an underscore are dropped, text
        /// after a second underscore is ignored ("A_1_2" gives A: "1"), and a repeated key keeps
        /// its first value. An empty string yields an empty map.
        /// </summary>
        private Dictionary<string, string> GetOutputStatus(string outputsText) {
            var result = new Dictionary<string, string>();
            var outputs = outputsText.Split(',');
            foreach (var output in outputs) {
                var tmp = output.Split('_');
                if (tmp.Length >= 2) {
                    var key = tmp[0];
                    if (!result.ContainsKey(key))
                        result[key] = tmp[1];
                }
            }
            return result;
        }

        /// <summary>
        /// Reverses GetOutputStatus by joining entries as key_value with commas, using the counter
        /// to leave no comma after the last one: {A: "1", B: "0"} gives "A_1,B_0", and an empty map
        /// gives "". Keys or values that contain ',' or '_' will not parse back the same.
        /// </summary>
        private string GetOutputStatusData(Dictionary<string, string> outputs) {
            var outputBuilder = string.Empty;
            var index = 1;
            foreach (var item in outputs) {
                if (index == outputs.Keys.Count) {
                    outputBuilder += item.Key + "_" + item.Value;
                } else {
                    outputBuilder += item.Key + "_" + item.Value + ",";
                }
                index++;
            }
            return outputBuilder;
        }

        /// <summary>
        /// Decodes with the encoding chosen by IsOldVer, so the result depends on whatever
        /// ProductVersion holds at the moment of the call.
        /// </summary>
        private string GetText(List<byte> textData) {
            return this.IsOldVer.GetString(textData.ToArray());
        }

        /// <summary>
        /// Encodes a text field as the id, a 4-byte count of encoded bytes (not characters), then
        /// the bytes in the IsOldVer encoding.
        /// </summary>
        private IEnumerable<byte> GetTextData(IEnumerable<byte> textId, string text) {
            var listResults = new List<byte>();
            var textBytes = this.IsOldVer.GetBytes(text);
            listResults.AddRange(textId);
            listResults.AddRange(GetLengthData(textBytes.Length));
            listResults.AddRange(textBytes);
            return listResults;
        }
        /// <summary>
        /// Chooses the text encoding from ProductInfo.ProductVersion. Spaces are removed, the
        /// digits before the first dot are the major and the next two characters the minor, and the
        /// two are combined as major*100+minor. "1.42" gives 142, which is above 141, so UTF-8;
        /// "1.41" gives 141 and Encoding.Default, whose code page depends on the runtime. A version
        /// that is null, has no dot, has fewer than two characters after the dot, or is not numeric
        /// throws inside the try and falls back to UTF-8.
        /// </summary>
        private System.Text.Encoding IsOldVer {
            get {
                try {
                    var tmp = ProductInfo.ProductVersion.Replace(" ", "");
                    var index = tmp.IndexOf('.');
                    var major = tmp.Substring(0, index);
                    var minor = tmp.Substring(index + 1, 2);
                    return (int.Parse(major) * 100 + int.Parse(minor)) > 141 ? System.Text.Encoding.UTF8 : System.Text.Encoding.Default;
                } catch (Exception) {
                    return System.Text.Encoding.UTF8;
                }
            }
        }

        /// <summary>
        /// Reads one BPin payload: an optional 0xFF 0x07 page name, then an optional 0xFF 0xC0
        /// text. Each field is 2 id bytes, 4 length bytes and the data, which gives the offsets 2
        /// and 6. Without a name field the text is stored under OKY_Page0, and Enum.Parse throws
        /// when the name is not a PageNames member.
        /// </summary>
        private void ParseAssignPinData(List<byte> assignPinData) {
            var index = 0;
            var pinName = PageNames.OKY_Page0;
            if (assignPinData[index] == 0xff && assignPinData[index + 1] == 0x07) {
                var length = GetLength(assignPinData.GetRange(index + 2, 4));
                pinName = (PageNames)Enum.Parse(typeof(PageNames), GetText(assignPinData.GetRange(index + 6, (Int32)length)));
                index += (6 + (Int32)length);
            }

            if (assignPinData[index] == 0xff && assignPinData[index + 1] == 0xc0) {
                var length = GetLength(assignPinData.GetRange(index + 2, 4));
                var text = GetText(assignPinData.GetRange(index + 6, (Int32)length));
                if (!AssignPins.ContainsKey(pinName)) {
                    AssignPins[pinName] = text;
                }
            }

        }

        /// <summary>
        /// Walks a whole stream chunk by chunk: bytes i to i+3 are the tag and i+4 to i+7 the
        /// payload length. After a chunk is handled, i moves by 8 + length - 1 so that the loop's
        /// i++ lands on the next tag; a chunk at 0 with length 20 sends the next read to 28.
        /// Unknown tags are skipped by their length in the same way.
        /// </summary>
        private void ParseBinExternalData(List<byte> binData) {
            for (int i = 0; i < binData.Count; i++) {
                //解析数据段
                if (i + 4 < (binData.Count - 1)) {
                    Int64 length = GetLength(binData.GetRange(i + 4, 4));
                    if (binData[i] == 'B' && binData[i + 1] == 'I' && binData[i + 2] == 'n' && binData[i + 3] == 'f') {
                        ParseBinInfoData(binData.GetRange(i + 8, (Int32)length));
                    } else if (binData[i] == 'B' && binData[i + 1] == 'S' && binData[i + 2] == 'e' && binData[i + 3] == 'c') {
                        ParseBinSectionsData(binData.GetRange(i + 8, (Int32)length));
                    } else if (binData[i] == 'B' && binData[i + 1] == 'S' && binData[i + 2] == 't' && binData[i + 3] == 'p') {
                        ParsePinStepsData(binData.GetRange(i + 8, (Int32)length));
                        // ParsePinStepsData resets both counters for each chunk, so these lines
                        // add only this chunk's counts to the running totals.
                        TotalSentence += sentenceNumbers.Count;
                        TotalStep += stepCount;
                    } else if (binData[i] == 'B' && binData[i + 1] == 'P' && binData[i + 2] == 'i' && binData[i + 3] == 'n') {
                        ParseAssignPinData(binData.GetRange(i + 8, (Int32)length));
                    }
                    i += (8 + (Int32)length - 1);
                }
            }
        }

        /// <summary>
        /// Scans the Binf payload for 0xFF-prefixed fields. The client bytes are kept raw and
        /// decoded only after the loop, because the client field comes before the version field and
        /// IsOldVer picks the encoding from that version.
        /// </summary>
        private void ParseBinInfoData(List<byte> binInfoData) {
            List<byte> clientData = null;
            for (var i = 0; i < binInfoData.Count; i++) {
                if (binInfoData[i] == 0xff && binInfoData[i + 1] == 0x01) {
                    var length = GetLength(binInfoData.GetRange(i + 2, 4));
                    clientData = binInfoData.GetRange(i + 6, (int)length);
                    i += (6 + (Int32)length - 1);
                } else if (binInfoData[i] == 0xff && binInfoData[i + 1] == 0x02) {
                    var length = GetLength(binInfoData.GetRange(i + 2, 4));
                    this.ProductInfo.ProductVersion = GetText(binInfoData.GetRange(i + 6, (int)length));
                    i += (6 + (Int32)length - 1);
                } else if (binInfoData[i] == 0xff && binInfoData[i + 1] == 0x03) {
                    // Fields 0x03 and 0x04 have a size byte at i+2 and one data byte at i+3;
                    // adding 3 plus the loop's i++ steps over all 4 bytes.
                    VoltageNumber = GetLength(binInfoData.GetRange((Int32)(i + 3), 1));
                    i += 3;
                } else if (binInfoData[i] == 0xff && binInfoData[i + 1] == 0x04) {
                    OptionInfo.EnLightDimming = Convert.ToBoolean(GetLength(binInfoData.GetRange((Int32)(i + 3), 1)));
                    i += 3;
                }
            }
            if (clientData != null) {
                this.ProductInfo.Client = GetText(clientData);
            }
        }

        /// <summary>
        /// Looks for 0xF0 record markers and passes each record's payload, which starts after the
        /// marker and the 4-byte length, to ParseSectionData.
        /// </summary>
        private void ParseBinSectionsData(List<byte> sectionsData) {
            for (var i = 0; i < sectionsData.Count; i++) {
                if (sectionsData[i] == 0xf0) {
                    var length = GetLength(sectionsData.GetRange(i + 1, 4));
                    ParseSectionData(sectionsData.GetRange((Int32)(i + 5), (Int32)length));
                    i += (4 + (Int32)length - 1);
                }
            }
        }

        /// <summary>
        /// Unpacks the option bytes into OptionInfo. Each flag is bit n of byte k, masked with (1
        /// &lt;&lt; n) and shifted down to 0 or 1 before Convert.ToBoolean; multi-bit values use a
        /// mask such as 3 &lt;&lt; 2 with a matching shift. Bytes up to index 27 are always read,
        /// index 28 for the ICs listed below and index 30 for NY6100, so the list must be at least
        /// that long; bytes 19, 25, 26 and 29 are not read.
        /// </summary>
        private void ParseOptionData(IList<byte> optionInfoData) {
            this.OptionInfo.Oky1OptionInfo.IsInput = Convert.ToBoolean(optionInfoData[0] & (1 << 0));
            this.OptionInfo.Oky1OptionInfo.IsPullLow = Convert.ToBoolean((optionInfoData[0] & (1 << 1)) >> 1);
            this.OptionInfo.Oky1OptionInfo.DisLowLatch = Convert.ToBoolean((optionInfoData[0] & (1 << 2)) >> 2);
            this.OptionInfo.Oky1OptionInfo.IsLowActive = Convert.ToBoolean((optionInfoData[0] & (1 << 3)) >> 3);
            this.OptionInfo.Oky1OptionInfo.IsOnlyOky2 = Convert.ToBoolean((optionInfoData[0] & (1 << 4)) >> 4);
            this.OptionInfo.Oky2OptionInfo.IsInput = Convert.ToBoolean((optionInfoData[0] & (1 << 5)) >> 5);
            this.OptionInfo.Oky2OptionInfo.IsPullLow = Convert.ToBoolean((optionInfoData[0] & (1 << 6)) >> 6);
            this.OptionInfo.Oky2OptionInfo.DisLowLatch = Convert.ToBoolean((optionInfoData[0] & (1 << 7)) >> 7);

            this.OptionInfo.Io3.IsInput = Convert.ToBoolean(optionInfoData[1] & (1 << 0));
            this.OptionInfo.Io3.IsPullLow = Convert.ToBoolean((optionInfoData[1] & (1 << 1)) >> 1);
            this.OptionInfo.Io3.DisLowLatch = Convert.ToBoolean((optionInfoData[1] & (1 << 2)) >> 2);
            this.OptionInfo.Io3.IsLowActive = Convert.ToBoolean((optionInfoData[1] & (1 << 3)) >> 3);
            this.OptionInfo.Io4.IsInput = Convert.ToBoolean((optionInfoData[1] & (1 << 4)) >> 4);
            this.OptionInfo.Io4.IsPullLow = Convert.ToBoolean((optionInfoData[1] & (1 << 5)) >> 5);
            this.OptionInfo.Io4.DisLowLatch = Convert.ToBoolean((optionInfoData[1] & (1 << 6)) >> 6);
            this.OptionInfo.Io5.IsPullLow = Convert.ToBoolean((optionInfoData[1] & (1 << 7)) >> 7);
            this.OptionInfo.Io5.DisLowLatch = Convert.ToBoolean(optionInfoData[2] & (1 << 0));

            this.OptionInfo.Io5.IsNormalMode = Convert.ToBoolean((optionInfoData[2] & (1 << 1)) >> 1);
            this.OptionInfo.Oky1OptionInfo.IsEdge = Convert.ToBoolean((optionInfoData[2] & (1 << 2)) >> 2);
            this.OptionInfo.Oky1OptionInfo.IsHold = Convert.ToBoolean((optionInfoData[2] & (1 << 3)) >> 3);
            this.OptionInfo.Oky1OptionInfo.IsIrretrigger = Convert.ToBoolean((optionInfoData[2] & (1 << 4)) >> 4);
            this.OptionInfo.Oky1OptionInfo.IsFast = Convert.ToBoolean((optionInfoData[2] & (1 << 5)) >> 5);
            this.OptionInfo.Oky2OptionInfo.IsEdge = Convert.ToBoolean((optionInfoData[2] & (1 << 6)) >> 6);
            this.OptionInfo.Oky2OptionInfo.IsHold = Convert.ToBoolean((optionInfoData[2] & (1 << 7)) >> 7);
            this.OptionInfo.Oky2OptionInfo.IsIrretrigger = Convert.ToBoolean(optionInfoData[3] & (1 << 0));
            this.OptionInfo.Oky2OptionInfo.IsFast = Convert.ToBoolean((optionInfoData[3] & (1 << 1)) >> 1);
            this.OptionInfo.Io3.IsEdge = Convert.ToBoolean((optionInfoData[3] & (1 << 2)) >> 2);
            this.OptionInfo.Io3.IsHold = Convert.ToBoolean((optionInfoData[3] & (1 << 3)) >> 3);
            this.OptionInfo.Io3.IsIrretrigger = Convert.ToBoolean((optionInfoData[3] & (1 << 4)) >> 4);
            this.OptionInfo.Io3.IsFast = Convert.ToBoolean((optionInfoData[3] & (1 << 5)) >> 5);
            this.OptionInfo.Io4.IsEdge = Convert.ToBoolean((optionInfoData[3] & (1 << 6)) >> 6);
            this.OptionInfo.Io4.IsHold = Convert.ToBoolean((optionInfoData[3] & (1 << 7)) >> 7);
            this.OptionInfo.Io4.IsIrretrigger = Convert.ToBoolean(optionInfoData[4] & (1 << 0));
            this.OptionInfo.Io4.IsFast = Convert.ToBoolean((optionInfoData[4] & (1 << 1)) >> 1);

            this.OptionInfo.EnableUvlo = Convert.ToBoolean((optionInfoData[4] & (1 << 5)) >> 5);
            this.OptionInfo.Oky1OptionInfo.TriggerMode2.IsEdge = Convert.ToBoolean((optionInfoData[4] & (1 << 6)) >> 6);
            this.OptionInfo.Oky1OptionInfo.TriggerMode2.IsHold = Convert.ToBoolean((optionInfoData[4] & (1 << 7)) >> 7);
            this.OptionInfo.Oky1OptionInfo.TriggerMode2.IsIrretrigger = Convert.ToBoolean(optionInfoData[5] & (1 << 0));
            this.OptionInfo.Oky1OptionInfo.TriggerMode2.IsFast = Convert.ToBoolean((optionInfoData[5] & (1 << 1)) >> 1);
            this.OptionInfo.Oky2OptionInfo.TriggerMode2.IsEdge = Convert.ToBoolean((optionInfoData[5] & (1 << 2)) >> 2);
            this.OptionInfo.Oky2OptionInfo.TriggerMode2.IsHold = Convert.ToBoolean((optionInfoData[5] & (1 << 3)) >> 3);
            this.OptionInfo.Oky2OptionInfo.TriggerMode2.IsIrretrigger = Convert.ToBoolean((optionInfoData[5] & (1 << 4)) >> 4);
            this.OptionInfo.Oky2OptionInfo.TriggerMode2.IsFast = Convert.ToBoolean((optionInfoData[5] & (1 << 5)) >> 5);
            this.OptionInfo.Io3.TriggerMode2.IsEdge = Convert.ToBoolean((optionInfoData[5] & (1 << 6)) >> 6);
            this.OptionInfo.Io3.TriggerMode2.IsHold = Convert.ToBoolean((optionInfoData[5] & (1 << 7)) >> 7);
            this.OptionInfo.Io3.TriggerMode2.IsIrretrigger = Convert.ToBoolean(optionInfoData[6] & (1 << 0));
            this.OptionInfo.Io3.TriggerMode2.IsFast = Convert.ToBoolean((optionInfoData[6] & (1 << 1)) >> 1);
            this.OptionInfo.Io4.TriggerMode2.IsEdge = Convert.ToBoolean((optionInfoData[6] & (1 << 2)) >> 2);
            this.OptionInfo.Io4.TriggerMode2.IsHold = Convert.ToBoolean((optionInfoData[6] & (1 << 3)) >> 3);
            this.OptionInfo.Io4.TriggerMode2.IsIrretrigger = Convert.ToBoolean((optionInfoData[6] & (1 << 4)) >> 4);
            this.OptionInfo.Io4.TriggerMode2.IsFast = Convert.ToBoolean((optionInfoData[6] & (1 << 5)) >> 5);
            this.OptionInfo.EnPowerOnOkySentence1 = Convert.ToBoolean((optionInfoData[6] & (1 << 6)) >> 6);
            this.OptionInfo.EnPowerOnRepeat = Convert.ToBoolean((optionInfoData[6] & (1 << 7)) >> 7);

            this.OptionInfo.EnPowerOnForOky1 = Convert.ToBoolean(optionInfoData[7] & (1 << 0));
            this.OptionInfo.EnOky1StopFun = Convert.ToBoolean((optionInfoData[7] & (1 << 1)) >> 1);
            this.OptionInfo.EnPowerOnPlay = Convert.ToBoolean((optionInfoData[7] & (1 << 2)) >> 2);
            this.OptionInfo.Oky1OptionInfo.DisPause = Convert.ToBoolean((optionInfoData[7] & (1 << 3)) >> 3);
            this.OptionInfo.Oky2OptionInfo.DisPause = Convert.ToBoolean((optionInfoData[7] & (1 << 4)) >> 4);
            this.OptionInfo.EnPowerOnLoop = Convert.ToBoolean((optionInfoData[7] & (1 << 5)) >> 5);
            this.OptionInfo.Oky1OptionInfo.EnToggle = Convert.ToBoolean((optionInfoData[7] & (1 << 6)) >> 6);
            this.OptionInfo.IsHoldSqClk = Convert.ToBoolean((optionInfoData[7] & (1 << 7)) >> 7);

            this.OptionInfo.Oky1OptionInfo.EnRepeatPlayStop = Convert.ToBoolean(optionInfoData[8] & (1 << 0));
            this.OptionInfo.Oky1OptionInfo.EnEdgeLoop = Convert.ToBoolean((optionInfoData[8] & (1 << 1)) >> 1);
            this.OptionInfo.Oky2OptionInfo.EnToggle = Convert.ToBoolean((optionInfoData[8] & (1 << 2)) >> 2);
            this.OptionInfo.Oky2OptionInfo.EnRepeatPlayStop = Convert.ToBoolean((optionInfoData[8] & (1 << 3)) >> 3);
            this.OptionInfo.Oky2OptionInfo.EnEdgeLoop = Convert.ToBoolean((optionInfoData[8] & (1 << 4)) >> 4);
            this.OptionInfo.DisCc = Convert.ToBoolean((optionInfoData[8] & (1 << 5)) >> 5);
            this.OptionInfo.Oky1OptionInfo.DisCc = Convert.ToBoolean((optionInfoData[8] & (1 << 6)) >> 6);
            this.OptionInfo.Oky2OptionInfo.DisCc = Convert.ToBoolean((optionInfoData[8] & (1 << 7)) >> 7);

            this.OptionInfo.Io3.DisCc = Convert.ToBoolean(optionInfoData[9] & (1 << 0));
            this.OptionInfo.Io4.DisCc = Convert.ToBoolean((optionInfoData[9] & (1 << 1)) >> 1);
            this.OptionInfo.Io5.DisCc = Convert.ToBoolean((optionInfoData[9] & (1 << 2)) >> 2);
            this.OptionInfo.Io6.DisCc = Convert.ToBoolean((optionInfoData[9] & (1 << 3)) >> 3);
            this.OptionInfo.Io7.DisCc = Convert.ToBoolean((optionInfoData[9] & (1 << 4)) >> 4);
            this.OptionInfo.Io8.DisCc = Convert.ToBoolean((optionInfoData[9] & (1 << 5)) >> 5);
            this.OptionInfo.Io9.DisCc = Convert.ToBoolean((optionInfoData[9] & (1 << 6)) >> 6);
            this.OptionInfo.Io10.DisCc = Convert.ToBoolean((optionInfoData[9] & (1 << 7)) >> 7);
            this.OptionInfo.Io11.DisCc = Convert.ToBoolean(optionInfoData[10] & (1 << 0));
            this.OptionInfo.Io12.DisCc = Convert.ToBoolean((optionInfoData[10] & (1 << 1)) >> 1);
            this.OptionInfo.Io13.DisCc = Convert.ToBoolean((optionInfoData[10] & (1 << 2)) >> 2);
            this.OptionInfo.Io14.DisCc = Convert.ToBoolean((optionInfoData[10] & (1 << 3)) >> 3);
            this.OptionInfo.Io15.DisCc = Convert.ToBoolean((optionInfoData[10] & (1 << 4)) >> 4);
            this.OptionInfo.DisLongStop = Convert.ToBoolean((optionInfoData[10] & (1 << 5)) >> 5);
            this.OptionInfo.EnPopLevelSequential = Convert.ToBoolean((optionInfoData[10] & (1 << 6)) >> 6);
            this.OptionInfo.Oky1OptionInfo.EnRandom = Convert.ToBoolean((optionInfoData[10] & (1 << 7)) >> 7);
            this.OptionInfo.Oky1OptionInfo.EnLevelSequential = Convert.ToBoolean(optionInfoData[11] & (1 << 0));
            this.OptionInfo.Oky1OptionInfo.Reset = Convert.ToBoolean((optionInfoData[11] & (1 << 1)) >> 1);
            this.OptionInfo.Oky1OptionInfo.IsSqOff = Convert.ToBoolean((optionInfoData[11] & (1 << 2)) >> 2);
            this.OptionInfo.EnIo1Ps2 = Convert.ToBoolean((optionInfoData[11] & (1 << 3)) >> 3);
            this.OptionInfo.Oky2OptionInfo.EnRandom = Convert.ToBoolean((optionInfoData[11] & (1 << 4)) >> 4);
            this.OptionInfo.Oky2OptionInfo.EnLevelSequential = Convert.ToBoolean((optionInfoData[11] & (1 << 5)) >> 5);
            this.OptionInfo.Oky2OptionInfo.Reset = Convert.ToBoolean((optionInfoData[11] & (1 << 6)) >> 6);
            this.OptionInfo.Oky2OptionInfo.IsSqOff = Convert.ToBoolean((optionInfoData[11] & (1 << 7)) >> 7);


            this.OptionInfo.IsStrongReset = Convert.ToBoolean((optionInfoData[12] & (1 << 5)) >> 5);
            this.OptionInfo.DisLowVoltageReset = Convert.ToBoolean((optionInfoData[12] & (1 << 6)) >> 6);
            // Except on NY6100, the low-voltage level is the two-bit field at bits 5-6 of byte 13:
            // 0x40 gives (0x40 & 0x60) >> 5 = 2. NY6100 takes it from byte 30 further down
            // instead.
            if (this.ProductInfo.IcName != IcSeries.NY6100) {
                this.OptionInfo.LowVoltageReset = Convert.ToInt16((optionInfoData[13] & (3 << 5)) >> 5);
            }

            this.OptionInfo.IsPlayPopSentence = Convert.ToBoolean((optionInfoData[13] & (1 << 7)) >> 7);

            this.OptionInfo.Oky1OptionInfo.DisOutput = Convert.ToBoolean((optionInfoData[14] & (1 << 5)) >> 5);
            this.OptionInfo.Oky2OptionInfo.DisOutput = Convert.ToBoolean((optionInfoData[14] & (1 << 6)) >> 6);
            this.OptionInfo.Io3.DisOutput = Convert.ToBoolean((optionInfoData[14] & (1 << 7)) >> 7);

            this.OptionInfo.Io4.DisOutput = Convert.ToBoolean((optionInfoData[15] & (1 << 5)) >> 5);
            this.OptionInfo.Io5.DisOutput = Convert.ToBoolean((optionInfoData[15] & (1 << 6)) >> 6);
            this.OptionInfo.Io6.DisOutput = Convert.ToBoolean((optionInfoData[15] & (1 << 7)) >> 7);
            this.OptionInfo.Io7.DisOutput = Convert.ToBoolean(optionInfoData[16] & (1 << 0));
            this.OptionInfo.Io8.DisOutput = Convert.ToBoolean((optionInfoData[16] & (1 << 1)) >> 1);
            this.OptionInfo.Io9.DisOutput = Convert.ToBoolean((optionInfoData[16] & (1 << 2)) >> 2);
            this.OptionInfo.Io10.DisOutput = Convert.ToBoolean((optionInfoData[16] & (1 << 3)) >> 3);
            this.OptionInfo.Io11.DisOutput = Convert.ToBoolean((optionInfoData[16] & (1 << 4)) >> 4);
            this.OptionInfo.Io12.DisOutput = Convert.ToBoolean((optionInfoData[16] & (1 << 5)) >> 5);
            this.OptionInfo.Io13.DisOutput = Convert.ToBoolean((optionInfoData[16] & (1 << 6)) >> 6);
            this.OptionInfo.Io14.DisOutput = Convert.ToBoolean((optionInfoData[16] & (1 << 7)) >> 7);
            this.OptionInfo.Io15.DisOutput = Convert.ToBoolean(optionInfoData[17] & (1 << 0));

            this.OptionInfo.Oky1OptionInfo.IsDrive = Convert.ToBoolean((optionInfoData[17] & (1 << 1)) >> 1);
            this.OptionInfo.Oky2OptionInfo.IsDrive = Convert.ToBoolean((optionInfoData[17] & (1 << 2)) >> 2);
            this.OptionInfo.Io3.IsDrive = Convert.ToBoolean((optionInfoData[17] & (1 << 3)) >> 3);
            this.OptionInfo.Io4.IsDrive = Convert.ToBoolean((optionInfoData[17] & (1 << 4)) >> 4);
            this.OptionInfo.Io5.IsDrive = Convert.ToBoolean((optionInfoData[17] & (1 << 5)) >> 5);
            this.OptionInfo.Io6.IsDrive = Convert.ToBoolean((optionInfoData[17] & (1 << 6)) >> 6);
            this.OptionInfo.Io7.IsDrive = Convert.ToBoolean((optionInfoData[17] & (1 << 7)) >> 7);
            this.OptionInfo.Io8.IsDrive = Convert.ToBoolean(optionInfoData[18] & (1 << 0));
            this.OptionInfo.Io9.IsDrive = Convert.ToBoolean((optionInfoData[18] & (1 << 1)) >> 1);
            this.OptionInfo.Io10.IsDrive = Convert.ToBoolean((optionInfoData[18] & (1 << 2)) >> 2);
            this.OptionInfo.Io11.IsDrive = Convert.ToBoolean((optionInfoData[18] & (1 << 3)) >> 3);
            this.OptionInfo.Io12.IsDrive = Convert.ToBoolean((optionInfoData[18] & (1 << 4)) >> 4);
            this.OptionInfo.Io13.IsDrive = Convert.ToBoolean((optionInfoData[18] & (1 << 5)) >> 5);
            this.OptionInfo.Io14.IsDrive = Convert.ToBoolean((optionInfoData[18] & (1 << 6)) >> 6);
            this.OptionInfo.Io15.IsDrive = Convert.ToBoolean((optionInfoData[18] & (1 << 7)) >> 7);

            this.OptionInfo.DisHalfFrequence = Convert.ToBoolean(optionInfoData[20] & (1 << 0));

            // The two-bit PercentCc values are packed four to a byte starting from bit 0: byte 21
            // = 0xE4 (11 10 01 00) gives Oky1 0, Oky2 1, Io3 2 and Io4 3.
            this.OptionInfo.Oky1OptionInfo.PercentCc = Convert.ToInt16(optionInfoData[21] & 3);
            this.OptionInfo.Oky2OptionInfo.PercentCc = Convert.ToInt16((optionInfoData[21] & ((3) << 2)) >> 2);
            this.OptionInfo.Io3.PercentCc = Convert.ToInt16((optionInfoData[21] & ((3) << 4)) >> 4);
            this.OptionInfo.Io4.PercentCc = Convert.ToInt16((optionInfoData[21] & ((3) << 6)) >> 6);
            this.OptionInfo.Io5.PercentCc = Convert.ToInt16(optionInfoData[22] & (3));
            this.OptionInfo.Io6.PercentCc = Convert.ToInt16((optionInfoData[22] & ((3) << 2)) >> 2);
            this.OptionInfo.Io7.PercentCc = Convert.ToInt16((optionInfoData[22] & ((3) << 4)) >> 4);
            this.OptionInfo.Io8.PercentCc = Convert.ToInt16((optionInfoData[22] & ((3) << 6)) >> 6);
            this.OptionInfo.Io9.PercentCc = Convert.ToInt16(optionInfoData[23] & (3));
            this.OptionInfo.Io10.PercentCc = Convert.ToInt16((optionInfoData[23] & ((3) << 2)) >> 2);
            this.OptionInfo.Io11.PercentCc = Convert.ToInt16((optionInfoData[23] & ((3) << 4)) >> 4);
            this.OptionInfo.Io12.PercentCc = Convert.ToInt16((optionInfoData[23] & ((3) << 6)) >> 6);
            this.OptionInfo.Io13.PercentCc = Convert.ToInt16(optionInfoData[24] & (3));
            this.OptionInfo.Io14.PercentCc = Convert.ToInt16((optionInfoData[24] & ((3) << 2)) >> 2);
            this.OptionInfo.Io15.PercentCc = Convert.ToInt16((optionInfoData[24] & ((3) << 4)) >> 4);

            this.OptionInfo.PolPlusLoopOnOff = Convert.ToBoolean(optionInfoData[27] & (1 << 0));
            // Four-bit field at bits 1-4: 0x1A & 0x1E = 0x1A, and one right shift gives 13.
            this.OptionInfo.CurrentTrim = Convert.ToInt16((optionInfoData[27] & ((15) << 1)) >> 1);
            this.OptionInfo.EnRegister = Convert.ToBoolean((optionInfoData[27] & (1 << 5)) >> 5);
            this.OptionInfo.EnBjt = Convert.ToBoolean((optionInfoData[27] & (1 << 6)) >> 6);
            this.OptionInfo.EnPopTogglePause = Convert.ToBoolean((optionInfoData[27] & (1 << 7)) >> 7);

            if (this.ProductInfo.IcName == IcSeries.NY1A003A || this.ProductInfo.IcName == IcSeries.NY1A103A || this.ProductInfo.IcName == IcSeries.NY1A003B || this.ProductInfo.IcName == IcSeries.NY1A103B || this.ProductInfo.IcName == IcSeries.NY1C007A || this.ProductInfo.IcName == IcSeries.NY6100) {
                this.OptionInfo.ConstantCurrentIndex = Convert.ToInt16(optionInfoData[28]);
            }

            // On NY6100, byte 30 holds a code rather than a bit field: 0x33, 0xFF, 0x13 and 0x07
            // map to levels 0, 1, 2 and 3. Any other code leaves LowVoltageReset unchanged, and
            // for NY6100 byte 13 does not set it either.
            if (this.ProductInfo.IcName == IcSeries.NY6100) {
                var value = Convert.ToInt16(optionInfoData[30]);
                switch (value) {
                    case 0x07:
                        this.OptionInfo.LowVoltageReset = 3;
                        break;
                    case 0xff:
                        this.OptionInfo.LowVoltageReset = 1;
                        break;
                    case 0x13:
                        this.OptionInfo.LowVoltageReset = 2;
                        break;
                    case 0x33:
                        this.OptionInfo.LowVoltageReset = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Parses one BStp payload. A 0xFF 0x07 field sets the current page and creates its
        /// collection if needed, and each following 0xF1 record is parsed into that page. The
        /// counters are reset first so that each chunk is counted on its own. ParsePinStepData
        /// indexes PinSteps by page, so a record must come after a page-name field, or OKY_Page0
        /// must already have a collection.
        /// </summary>
        private void ParsePinStepsData(List<byte> pinStepsData) {
            var pinName = PageNames.OKY_Page0;
            sentenceNumbers.Clear();
            stepCount = 0;
            for (Int32 i = 0; i < pinStepsData.Count; i++) {
                if (pinStepsData[i] == 0xff && pinStepsData[i + 1] == 0x07) {
                    Int64 length = GetLength(pinStepsData.GetRange(i + 2, 4));
                    pinName = (PageNames)Enum.Parse(typeof(PageNames), GetText(pinStepsData.GetRange(i + 6, (Int32)length)));
                    if (!PinSteps.ContainsKey(pinName)) {
                        PinSteps[pinName] = new Ny1BinStepCollection();
                    }
                    i += (6 + (Int32)length - 1);
                } else if (pinStepsData[i] == 0xf1) {
                    Int64 length = GetLength(pinStepsData.GetRange(i + 1, 4));
                    ParsePinStepData(pinStepsData.GetRange(i + 5, (Int32)length), pinName);
                    // Once the loop's i++ runs, i has moved past the marker, the length and the
                    // payload (5 + length bytes).
                    i += (5 + (Int32)length - 1);
                }
            }
        }

        /// <summary>
        /// Reads one step record. Fields are optional but must come in the fixed order 0x30, 0x31,
        /// 0xA0, 0xA1, 0xA2, each advancing i past itself. A record written by GetBinStepsData has
        /// all five, so a single pass leaves i at the end, the loop's i++ exits, and exactly one
        /// step is added to Steps and to the page.
        /// </summary>
        private void ParsePinStepData(List<byte> pinStep, PageNames pageNames) {
            for (Int32 i = 0; i < pinStep.Count; i++) {
                var step = new Ny1BinStep();
                if (pinStep[i] == 0x30) {
                    Int64 length = GetLength(pinStep.GetRange(i + 1, 4));
                    step.SectionName = GetText(pinStep.GetRange(i + 5, (Int32)length));
                    i += (5 + (Int32)length);
                }
                if (pinStep[i] == 0x31) {
                    Int64 length = GetLength(pinStep.GetRange(i + 1, 4));
                    step.SectionLength = GetLength(pinStep.GetRange(i + 5, (Int32)length));
                    i += (5 + (Int32)length);
                }
                if (pinStep[i] == 0xa0) {
                    // Byte i+1 is the 0x01 size byte, so the sentence is the single byte at i+2;
                    // each distinct value is recorded once for TotalSentence.
                    step.Sentence = (Int32)GetLength(pinStep.GetRange((Int32)(i + 2), 1));
                    i += 3;
                    if (!sentenceNumbers.Contains(step.Sentence)) sentenceNumbers.Add(step.Sentence);
                }
                if (pinStep[i] == 0xa1) {
                    Int32 extension = (Int32)GetLength(pinStep.GetRange((Int32)(i + 2), 1));
                    step.PlayTime = GetExtension(extension);
                    i += 3;
                }
                if (pinStep[i] == 0xa2) {
                    var outputsLength = GetLength(pinStep.GetRange(i + 1, 4));
                    var outputsText = GetText(pinStep.GetRange(i + 5, (Int32)outputsLength));
                    step.Outputs = GetOutputStatus(outputsText);
                    i += (5 + (Int32)outputsLength);
                }
                stepCount++;
                Steps.Add(step);
                PinSteps[pageNames].Add(step);
            }
        }

        /// <summary>
        /// Reads one section record with fields in the fixed order 0x30 to 0x34, as
        /// GetBinSectionsData writes them. A missing field is skipped and its property keeps its
        /// default, and the section is added even if no field matched.
        /// </summary>
        private void ParseSectionData(List<byte> sectionData) {
            var index = 0;
            var section = new Ny1BinSection();
            if (sectionData[index] == 0x30) {
                var length = GetLength(sectionData.GetRange(index + 1, 4));
                section.SectionName = GetText(sectionData.GetRange(index + 5, (Int32)length));
                index += (5 + (Int32)length);
            }
            if (sectionData[index] == 0x31) {
                var length = GetLength(sectionData.GetRange(index + 1, 4));
                section.Length = GetLength(sectionData.GetRange(index + 5, (Int32)length));
                index += (5 + (Int32)length);
            }
            if (sectionData[index] == 0x32) {
                var length = GetLength(sectionData.GetRange(index + 1, 4));
                section.StartAddress = GetLength(sectionData.GetRange(index + 5, (Int32)length));
                index += (5 + (Int32)length);
            }
            if (sectionData[index] == 0x33) {
                var length = GetLength(sectionData.GetRange(index + 1, 4));
                section.RomSize = GetLength(sectionData.GetRange(index + 5, (Int32)length));
                index += (5 + (Int32)length);
            }
            if (sectionData[index] == 0x34) {

                // Unlike the other fields, 0x34 has a one-byte size, which matches the 0x34 0x01
                // value that GetBinSectionsData writes.
                var length = GetLength(sectionData.GetRange(index + 1, 1));
                section.IsMute = Convert.ToBoolean(GetLength(sectionData.GetRange(index + 2, (Int32)length)));
                index += (2 + (Int32)length);
            }
            Sections.Add(section);
        }

        /// <summary>
        /// Reads big-endian byte pairs as signed 16-bit values and subtracts 0x40. 01 40 gives
        /// 0x0140 - 0x40 = 256, and 80 00 gives -32768 - 64 = -32832 because of the unchecked Int16
        /// cast. A pair FF FF is stored as -1 without the subtraction, and an odd byte count throws
        /// on the last pair.
        /// </summary>
        private void ParseStartRomData(IList<byte> startRomData) {
            for (var i = 0; i < startRomData.Count; i += 2) {
                if (startRomData[i] == 0xff && startRomData[i + 1] == 0xff) {
                    StartRomAddress.Add(-1);
                    continue;
                }
                var startRom = unchecked((Int16)(((Int32)startRomData[i] | 0) << 8 | ((Int32)startRomData[i + 1] | 0)));
                var startRomAddress = (startRom - 0x40);
                StartRomAddress.Add(startRomAddress);
            }
        }

        /// <summary>
        /// 解析表格区数据
        /// </summary>
        private void ParseTableRomData() {
            // Each 8-byte record holds a length in bytes 0-2, a start value in bytes 2-3, output
            // enables in bytes 4-5 and flags in byte 6; byte 7 is not read.
            for (int i = 0; i < tableRomData.Count; i += 8) {
                // Bytes 0 and 1 plus bit 0 of byte 2 form a 17-bit count that is then doubled:
                // bytes 10 02 01 give (0x10 | 0x200 | 0x10000) << 1 = 0x20420.
                var sectionDataLength = (tableRomData[i] | 0 | ((Int32)tableRomData[i + 1] | 0) << 8 | ((Int32)tableRomData[i + 2] & 1) << 16) << 1;
                // All 8 bits of byte 2 are shifted left by 2 and byte 3 by 10: byte 2 = 0x01 and
                // byte 3 = 0x01 give 4 | 1024 = 1028.
                var startSecionDataLength = (tableRomData[i + 2] | 0) << 2 | (tableRomData[i + 3] | 0) << 10;
                var step = new TableRomStep {
                    SectionDataLength = sectionDataLength,
                    StartSecionDataLength = startSecionDataLength,
                };
                // The names come in Enum.GetNames order, which is sorted by underlying value. The
                // first 8 take bits 0-7 of byte 4 and the rest take bits of byte 5, with a 0 bit
                // meaning enabled. Names already present in EnableOutputs keep their value.
                var enableOutputsString = Enum.GetNames(typeof(PinNames));
                for (int j = 0; j < enableOutputsString.Length; j++) {
                    if (!step.EnableOutputs.ContainsKey(enableOutputsString[j])) {
                        step.EnableOutputs[enableOutputsString[j]] = j < 8 ? !Convert.ToBoolean(tableRomData[i + 4] >> j & 1) : !Convert.ToBoolean(tableRomData[i + 5] >> (j - 8) & 1);
                    }
                }
                // In byte 6, bit 0 is the end flag, bits 1-2 are the extension code, and bit 3 is
                // inverted for IsMute. 0x05 gives an end step, extension code 2 and IsMute true,
                // while 0x0D gives the same with IsMute false.
                step.IsEndStep = Convert.ToBoolean(tableRomData[i + 6] & 1);
                step.Extension = (Extensions)Convert.ToInt16(tableRomData[i + 6] >> 1 & 3);
                step.IsMute = !Convert.ToBoolean(tableRomData[i + 6] >> 3 & 1);
                TableRomSteps.Add(step);
            }
        }
    }

}
