/*
 * Builds an Idb3XmlFile model from an XML document whose root element is Idb2File, read either
 * from a file path or from a stream the caller owns. Both constructors pass the stream to
 * Initialization. It loads the whole tree, throws when FormatVersion, ToolInformation or
 * SourceFiles is absent, and fills the result through static Convert methods that each map one
 * element to one model object. Patch conversion fans out into sub-patches, which call the
 * encoding, range, node, ADSR and vibrato converters; the three EvFile lists share ConvertEvFile,
 * which reuses ConvertSourceFile, ConvertEnvNodes and ConvertAdsrSynthesize. Most converters
 * return null for an absent element and let absent attributes keep model defaults, while most
 * malformed numbers propagate as exceptions out of the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Quaneno.Audio.Idb2;

namespace Quaneno.Audio.Idb3
{
    // IDB3 の XML ファイルのリーダ
    class Idb3XmlFileReader
    {
        /// <summary>
        /// Holds the parsed result. Only Initialization sets it, during construction, and it stays
        /// null when the document's root element is not Idb2File.
        /// </summary>
        internal Idb3XmlFile Idb3XmlFile { private set; get; }

        /// <summary>
        /// Opens the file, parses it and closes it again. XDocument.Load reads the whole document
        /// into memory, so the file is not needed after construction.
        /// </summary>
        internal Idb3XmlFileReader(string filePath)
        {
            // File.Exists also returns false for a null, empty or malformed path and for a file
            // the caller may not read. All those cases end in this exception rather than in an
            // argument or IO exception from OpenRead.
            if (File.Exists(path: filePath) != true)
            {
                throw new Exception(message: $"{filePath} isn't found.");
            }

            // The using block closes the file even when Initialization throws, for example on
            // malformed XML or a non-numeric version attribute.
            using (var fileStream = File.OpenRead(path: filePath))
            {
                Initialization(stream: fileStream);
            }
        }

        /// <summary>
        /// Parses an already opened stream from its current position. This constructor does not
        /// dispose the stream, so the caller keeps ownership and must close it.
        /// </summary>
        internal Idb3XmlFileReader(Stream stream)
        {
            if (stream == null)
            {
                throw new Exception(message: "IDB isn\'t found.");
            }

            Initialization(stream: stream);
        }

        /// <summary>
        /// Element names are matched exactly: case-sensitively and without an XML namespace. A
        /// document that declares a default namespace on its root therefore finds no Idb2File
        /// element and takes the silent early return below.
        /// </summary>
        private void Initialization(Stream stream)
        {
            // Every missing required element is collected first, so a single exception reports the
            // file as invalid however many of FormatVersion, ToolInformation and SourceFiles are
            // absent.
            var isInvalidElement = false;
            // XDocument.Load throws XmlException for text that is not well-formed XML, and the
            // method leaves before Idb3XmlFile is set.
            var document = XDocument.Load(stream: stream);
            var idb2FileElement = document.Element(name: "Idb2File");
            if (idb2FileElement == null)
            {
                // A different root name is not treated as an error: the method returns and the
                // Idb3XmlFile property stays null, so callers must check it.
                return;
            }

            var formatVersionElement = idb2FileElement.Element(name: "FormatVersion");
            if (formatVersionElement == null)
            {
                isInvalidElement = true;
            }
            var toolInformationElement = idb2FileElement.Element(name: "ToolInformation");
            if (toolInformationElement == null)
            {
                isInvalidElement = true;
            }
            // IdbType, IdbFileInfo, Patches, Ev1Files, Ev2Files and EnvFiles are optional. Their
            // converters turn a missing element into a default enum value or a null property.
            var idbTypeElement = idb2FileElement.Element(name: "IdbType");

            var idbFileInfoElement = idb2FileElement.Element(name: "IdbFileInfo");
            // Every Patches child is taken, not just the first, because instruments and
            // percussions sit in separate Patches elements told apart by their Name attribute.
            var patchesElements = idb2FileElement.Elements(name: "Patches");

            var sourceFilesElement = idb2FileElement.Element(name: "SourceFiles");
            if (sourceFilesElement == null)
            {
                isInvalidElement = true;
            }
            var ev1FilesEelmenet = idb2FileElement.Element(name: "Ev1Files");
            var ev2FilesEelment = idb2FileElement.Element(name: "Ev2Files");

            var envFilesElement = idb2FileElement.Element(name: "EnvFiles");

            if (isInvalidElement)
            {
                // 必要な要素がない場合はエラーで終了
                throw new Exception(message: "It is invalid .idb3 file.");
            }

            // Elements yields a lazily evaluated query, so the cast fails and ToArray materializes
            // it once. ConvertInstruments and ConvertPercussions then both scan the same array
            // instead of walking the XML twice.
            var patchesArray = patchesElements as XElement[] ?? patchesElements.ToArray();
            // The converters run in the written order of the initializer. A FormatException or
            // OverflowException from any numeric attribute aborts construction before the property
            // is assigned, so no partial result is stored.
            Idb3XmlFile = new Idb3XmlFile
            {
                FormatVersion = ConvertFormatVersion(element: formatVersionElement),
                ToolInformation = ConvertToolInformation(element: toolInformationElement),
                Type = ConvertIdbType(element: idbTypeElement),

                Instruments = ConvertInstruments(patchesElements: patchesArray),
                Percussions = ConvertPercussions(patchesElements: patchesArray),

                SourceFiles = ConvertSourceFiles(sourceFilesElement: sourceFilesElement),
                Ev1Files = ConvertEv1Files(ev1FilesElement: ev1FilesEelmenet),
                Ev2Files = ConvertEv2Files(ev2FilesElement: ev2FilesEelment),
                EnvFiles = ConvertEnvFiles(envFilesElement: envFilesElement)
            };

            // IDB情報を追加する
            if (idbFileInfoElement != null)
            {
                // Assigned after the object is built. When IdbFileInfo is absent, the property
                // keeps whatever value Idb3XmlFile itself gives it.
                Idb3XmlFile.IdbFileInfo = ConvertIdbFileInfo(element: idbFileInfoElement);
            }
        }


        /*
        * Version に変換する
        */
        private static Version ConvertFormatVersion(XElement element)
        {
            // Null is returned only when FormatVersion is missing, which Initialization has
            // already rejected. Each missing attribute counts as 0, so Major="2" Minor="1" alone
            // gives Version 2.1.0.0.
            Version formatVersion = null;
            if (element != null)
            {
                int major = 0, minor = 0, build = 0, revision = 0;
                var majorAttribute = element.Attribute(name: "Major");
                if (majorAttribute != null)
                {
                    // Convert.ToInt32 parses with the current culture and throws FormatException
                    // for text such as "1.5". Unlike ConvertToolInformation, negative values are
                    // not clamped here, so "-1" reaches the Version constructor, which throws
                    // ArgumentOutOfRangeException.
                    major = Convert.ToInt32(value: majorAttribute.Value);
                }
                var minorAttribute = element.Attribute(name: "Minor");
                if (minorAttribute != null)
                {
                    minor = Convert.ToInt32(value: minorAttribute.Value);
                }
                var buildAttribute = element.Attribute(name: "Build");
                if (buildAttribute != null)
                {
                    build = Convert.ToInt32(value: buildAttribute.Value);
                }
                var revisionAttribute = element.Attribute(name: "Revision");
                if (revisionAttribute != null)
                {
                    revision = Convert.ToInt32(value: revisionAttribute.Value);
                }
                formatVersion = new Version(major: major, minor: minor, build: build, revision: revision);
            }

            return formatVersion;
        }

        /*
        * ToolInformationに変換する
        */
        private static ToolInformation ConvertToolInformation(XElement element)
        {
            // Name and each version component are independent optional attributes. A missing Name
            // leaves the property at its default, and missing numbers count as 0.
            ToolInformation toolInformation = null;
            if (element != null)
            {
                toolInformation = new ToolInformation();

                var nameAttribute = element.Attribute(name: "Name");
                if (nameAttribute != null)
                {
                    toolInformation.Name = nameAttribute.Value;
                }

                var major = 0;
                var minor = 0;
                var build = 0;
                var revision = 0;

                var majorAttribute = element.Attribute(name: "Major");
                if (majorAttribute != null)
                {
                    major = Convert.ToInt32(value: majorAttribute.Value);
                    // System.Version rejects negative components with ArgumentOutOfRangeException,
                    // so each component is clamped to 0 first. For example, Major="-3" Minor="4"
                    // yields version 0.4.0.0.
                    if (major < 0)
                    {
                        major = 0;
                    }
                }

                var minorAttribute = element.Attribute(name: "Minor");
                if (minorAttribute != null)
                {
                    minor = Convert.ToInt32(value: minorAttribute.Value);
                    if (minor < 0)
                    {
                        minor = 0;
                    }
                }

                var buildAttribute = element.Attribute(name: "Build");
                if (buildAttribute != null)
                {
                    build = Convert.ToInt32(value: buildAttribute.Value);
                    if (build < 0)
                    {
                        build = 0;
                    }
                }

                var revisionAttribute = element.Attribute(name: "Revision");
                if (revisionAttribute != null)
                {
                    revision = Convert.ToInt32(value: revisionAttribute.Value);
                    if (revision < 0)
                    {
                        revision = 0;
                    }
                }
                toolInformation.Version = new Version(major: major, minor: minor, build: build, revision: revision);
            }

            return toolInformation;
        }

        /*
        * IdbType に変換する
        */
        private static IdbType ConvertIdbType(XElement element)
        {
            // Midi is returned when the IdbType element or its Type attribute is missing.
            var idbType = IdbType.Midi;
            if (element != null)
            {
                var typeAttribute = element.Attribute(name: "Type");
                if (typeAttribute != null)
                {
                    try
                    {
                        // TryParse always assigns its out parameter, so an unrecognized name sets
                        // idbType to default(IdbType), the enum's zero value. The match is
                        // case-sensitive, and a numeric string such as "1" also parses, even to a
                        // value with no named member.
                        Enum.TryParse(value: typeAttribute.Value, result: out idbType);
                    }
                    catch (Exception exception)
                    {
                        var message = exception.Message;
                    }
                }
            }

            return idbType;
        }


        /*
        * IdbFileInfo に変換する
        */
        private static IdbFileInfo ConvertIdbFileInfo(XElement element)
        {
            // Null is returned only for a null element. Otherwise an IdbFileInfo is always
            // returned, even when it has no attributes.
            IdbFileInfo fileInfo = null;
            if (element == null)
            {
                return fileInfo;
            }

            fileInfo = new IdbFileInfo();
            // Attribute names come from the IdbFileInfo property names via nameof. Renaming one of
            // those properties also changes which XML attribute is read, and files using the old
            // name would no longer populate it.
            var icSeriesAttribute = element.Attribute(name: nameof(IdbFileInfo.IcSeries));
            if (icSeriesAttribute != null)
            {
                fileInfo.IcSeries = icSeriesAttribute.Value;
            }

            var icBodyAttribute = element.Attribute(name: nameof(IdbFileInfo.IcBody));
            if (icBodyAttribute != null)
            {
                fileInfo.IcBody = icBodyAttribute.Value;
            }

            var typeAttribute = element.Attribute(name: nameof(IdbFileInfo.Type));
            if (typeAttribute != null)
            {
                fileInfo.Type = typeAttribute.Value;
            }

            var ixbeZoSubpatchCountAttribute = element.Attribute(name: nameof(IdbFileInfo.IxbeZoSubpatchCount));
            if (ixbeZoSubpatchCountAttribute != null)
            {
                // This is the only attribute here that is parsed; the others stay raw strings.
                // Non-integer text throws FormatException out of the constructor.
                fileInfo.IxbeZoSubpatchCount = Convert.ToInt32(value: ixbeZoSubpatchCountAttribute.Value);
            }

            return fileInfo;
        }

        /*
        * Instrumentsの情報を変換する
        */
        private static List<Patch> ConvertInstruments(IEnumerable<XElement> patchesElements)
        {
            // Null, not an empty list, means no Patches element is named Instruments. An
            // Instruments element without Patch children gives an empty list.
            List<Patch> patchList = null;

            if (patchesElements != null)
            {
                var instruments = patchesElements.Select(patchesElement => new
                {
                    patchesElelment = patchesElement,
                    nameAttribute = patchesElement.Attribute(name: "Name")
                })
                    .Where(a => (a.nameAttribute != null && a.nameAttribute.Value == "Instruments"))
                    .Select(a => a.patchesElelment.Elements(name: "Patch"));

                // Only the first matching Patches element is converted. The break ends the loop,
                // so any later Patches element named Instruments is ignored.
                foreach (var instrument in instruments)
                {
                    patchList = instrument.Select(ConvertPatch)
                    .Where(patch => (patch != null))
                    .ToList();

                    break;
                }
            }

            return patchList;
        }

        /*
        * Percussionの情報を変換する
        */
        private static List<Patch> ConvertPercussions(IEnumerable<XElement> patchesElements)
        {
            // Selection works as in ConvertInstruments but for the name Percussions. The list is
            // created inside the loop, so the same null-versus-empty rule applies.
            List<Patch> patchList = null;

            if (patchesElements != null)
            {
                var percussions = patchesElements.Select(patchesElement => new
                {
                    patchesElelment = patchesElement,
                    nameAttribute = patchesElement.Attribute(name: "Name")
                })
                    .Where(a => (a.nameAttribute != null && a.nameAttribute.Value == "Percussions"))
                    .Select(a => a.patchesElelment);

                foreach (var percussion in percussions)
                {
                    patchList = new List<Patch>();

                    var percussionArray = percussion.Elements(name: "Patch");
                    patchList.AddRange(percussionArray.Select(ConvertPatch)
                        .Where(patch => (patch != null)));

                    break;
                }
            }

            return patchList;
        }


        /*
        * Patch情報を変換する
        */
        private static Patch ConvertPatch(XElement patchElement)
        {
            // Name and Number are optional, and a missing Number leaves the Patch default.
            // Sub-patches are read from SubPatches/SubPatch and appended in document order.
            Patch patch = null;

            if (patchElement != null)
            {
                patch = new Patch();
                var nameAttribute = patchElement.Attribute(name: "Name");
                if (nameAttribute != null)
                {
                    patch.Name = nameAttribute.Value;
                }
                var numberAttribute = patchElement.Attribute(name: "Number");
                if (numberAttribute != null)
                {
                    patch.Number = Convert.ToInt32(value: numberAttribute.Value);
                }

                var subPatchesElement = patchElement.Element(name: "SubPatches");
                // The null-conditional turns a missing SubPatches element into a null sequence.
                // The loop is then skipped, and the patch keeps its initial SubPatches contents.
                var subPatches = subPatchesElement?.Elements(name: "SubPatch");
                if (subPatches != null)
                {
                    foreach (var subPatch in subPatches.Select(ConvertSubPatch)
                        .Where(subPatch => (subPatch != null)))
                    {
                        patch.SubPatches.Add(item: subPatch);
                    }
                }
            }

            return patch;
        }

        /*
        * SubPatch情報を変換する
        */
        private static SubPatch ConvertSubPatch(XElement subPatchElement)
        {
            // Every child part is optional and overwrites a SubPatch default only when present. A
            // helper that returns null, such as ConvertRange for a LoopRange without End, leaves
            // the matching property untouched.
            SubPatch subPatch = null;

            if (subPatchElement == null)
            {
                return subPatch;
            }

            subPatch = new SubPatch();
            var nameAttribute = subPatchElement.Attribute(name: "Name");
            if (nameAttribute != null)
            {
                subPatch.Name = nameAttribute.Value;
            }
            var synthesizeModeAttribute = subPatchElement.Attribute(name: "SynthesizeMode");
            if (synthesizeModeAttribute != null)
            {
                // SynthesizeMode and the three Pitch values are stored as raw attribute text, with
                // no parsing or validation.
                subPatch.SynthesizeMode = synthesizeModeAttribute.Value;
            }
            var synthesizeWavTimeAttribute = subPatchElement.Attribute(name: "SynthesizeWavTime");
            if (synthesizeWavTimeAttribute != null)
            {
                // The XML attribute is SynthesizeWavTime while the property is SynthesizedWavTime.
                // InvariantCulture makes "0.25" parse as 0.25 whatever the machine's locale.
                subPatch.SynthesizedWavTime = Convert.ToDouble(value: synthesizeWavTimeAttribute.Value, provider: CultureInfo.InvariantCulture);
            }

            var pitchElement = subPatchElement.Element(name: "Pitch");
            if (pitchElement != null)
            {
                var baseAttribute = pitchElement.Attribute(name: "Base");
                if (baseAttribute != null)
                {
                    subPatch.BasePitch = baseAttribute.Value;
                }
                var minAttribute = pitchElement.Attribute(name: "Min");
                if (minAttribute != null)
                {
                    subPatch.MinPitch = minAttribute.Value;
                }
                var maxAttribute = pitchElement.Attribute(name: "Max");
                if (maxAttribute != null)
                {
                    subPatch.MaxPitch = maxAttribute.Value;
                }
            }

            // Only the Name attribute of the child SourceFile is kept, as a plain string.
            // ConvertEvFile, by contrast, converts a nested SourceFile into a full object.
            var sourceFileNameAttribute = subPatchElement.Element(name: "SourceFile")?.Attribute(name: "Name");
            if (sourceFileNameAttribute != null)
            {
                subPatch.SourceFile = sourceFileNameAttribute.Value;
            }

            var envFileElement = subPatchElement.Element(name: "EnvFile");
            if (envFileElement != null)
            {
                var nameEnvAttribute = envFileElement.Attribute(name: "Name");
                if (nameEnvAttribute != null)
                {
                    subPatch.EnvFile = nameEnvAttribute.Value;
                }
            }

            // EncodingMode の要素
            var encodingModeElement = subPatchElement.Element(name: "EncodingFactor");
            // The XML element is named EncodingFactor although the property and helper use
            // EncodingMode. A null result, when none of the four encoder children is present,
            // leaves the property unchanged.
            if (encodingModeElement != null)
            {
                var encodingMode = ConvertEncodingMode(encodingModeElement: encodingModeElement);
                if (encodingMode != null)
                {
                    subPatch.EncodingMode = encodingMode;
                }
            }

            // LoopRange の要素
            var loopRangeElement = subPatchElement.Element(name: "LoopRange");
            if (loopRangeElement != null)
            {
                var range = ConvertRange(loopRangeElement: loopRangeElement);
                if (range != null)
                {
                    subPatch.LoopRange = range;
                }
            }

            // SourceNodes の要素
            var sourceNodesElement = subPatchElement.Element(name: "SourceNodes");
            if (sourceNodesElement != null)
            {
                // SourceNodes and SynthesizeNodes share ConvertNodes, so both expect Node children
                // carrying Abscissa, Ordinate and Type.
                var nodes = ConvertNodes(nodesElement: sourceNodesElement);
                if (nodes != null)
                {
                    subPatch.SourceNodes = nodes;
                }
            }

            // SynthesizeNodes の要素
            var synthesizeNodesElemnt = subPatchElement.Element(name: "SynthesizeNodes");
            if (synthesizeNodesElemnt != null)
            {
                var nodes = ConvertNodes(nodesElement: synthesizeNodesElemnt);
                if (nodes != null)
                {
                    subPatch.SynthesizeNodes = nodes;
                }
            }

            // ADSR の要素
            var adsrElement = subPatchElement.Element(name: "ADSR");
            if (adsrElement != null)
            {
                // ConvertAdsrSynthesize never returns null for an existing element. Even an empty
                // ADSR element therefore replaces the property with an object whose four phases
                // keep their defaults.
                var adsr = ConvertAdsrSynthesize(adsrElement: adsrElement);
                if (adsr != null)
                {
                    subPatch.ADSR = adsr;
                }
            }

            // Vibrato の要素
            var vibratoElement = subPatchElement.Element(name: "Vibrato");
            if (vibratoElement != null)
            {
                // Likewise, any Vibrato element, even one with no attributes, yields a
                // VibratoConfig that replaces the default.
                var vibrato = ConvertVibratoConfig(vibratoElement: vibratoElement);
                if (vibrato != null)
                {
                    subPatch.Vibrato = vibrato;
                }
            }

            return subPatch;
        }

        /*
         * EncodingMode情報を変換する
         */
        private static EncodingFactor ConvertEncodingMode(XContainer encodingModeElement)
        {
            // Null is returned when no encoder child exists, so the caller can keep the
            // sub-patch's existing value.
            var encodingMode = new EncodingFactor();
            // NY5D takes priority. IxbeZo is read only when NY5D is absent, and both are stored
            // into IxbeZoEncodingFactor.
            var ny5dElement = encodingModeElement.Element(name: "NY5D");
            if (ny5dElement == null)
            {
                ny5dElement = encodingModeElement.Element(name: "IxbeZo");
            }
            // VALRATRA is stored into NY7EncodingFactor. Each encoder is read independently, so
            // several factor properties may be set on the same result.
            var ny6Element = encodingModeElement.Element(name: "NY6");
            var ny7Element = encodingModeElement.Element(name: "VALRATRA");
            var nxpElement = encodingModeElement.Element(name: "NXP");
            if (ny5dElement == null && ny6Element == null && ny7Element == null && nxpElement == null)
            {
                return null;
            }

            if (ny5dElement != null)
            {
                encodingMode.IxbeZoEncodingFactor = new HeadTailEncodingFactor();
                // Attributes are dereferenced directly, so every encoder element that is present
                // must carry both HeadEncodingFactor and TailEncodingFactor. If one is absent,
                // Attribute returns null, the Value access throws NullReferenceException, and the
                // whole read fails.
                var headEncodingFactorAttirbute = ny5dElement.Attribute(name: "HeadEncodingFactor");
                encodingMode.IxbeZoEncodingFactor.HeadEncodingFactor = headEncodingFactorAttirbute.Value;
                var tailEncodingFactorAttrbute = ny5dElement.Attribute(name: "TailEncodingFactor");
                encodingMode.IxbeZoEncodingFactor.TailEncodingFactor = tailEncodingFactorAttrbute.Value;
            }

            if (ny6Element != null)
            {
                encodingMode.NY6EncodingFactor = new HeadTailEncodingFactor();
                var headEncodingFactorAttirbute = ny6Element.Attribute(name: "HeadEncodingFactor");
                encodingMode.NY6EncodingFactor.HeadEncodingFactor = headEncodingFactorAttirbute.Value;
                var tailEncodingFactorAttrbute = ny6Element.Attribute(name: "TailEncodingFactor");
                encodingMode.NY6EncodingFactor.TailEncodingFactor = tailEncodingFactorAttrbute.Value;
            }

            if (ny7Element != null)
            {
                encodingMode.NY7EncodingFactor = new HeadTailEncodingFactor();
                var headEncodingFactorAttribute = ny7Element.Attribute(name: "HeadEncodingFactor");
                encodingMode.NY7EncodingFactor.HeadEncodingFactor = headEncodingFactorAttribute.Value;
                var tailEncodingFactorAttribute = ny7Element.Attribute(name: "TailEncodingFactor");
                encodingMode.NY7EncodingFactor.TailEncodingFactor = tailEncodingFactorAttribute.Value;
            }

            if (nxpElement != null)
            {
                encodingMode.NXPEncodingFactor = new HeadTailEncodingFactor();
                var headEncodingFactActorAttribute = nxpElement.Attribute(name: "HeadEncodingFactor");
                encodingMode.NXPEncodingFactor.HeadEncodingFactor = headEncodingFactActorAttribute.Value;
                var tailEncodingFactorActirbute = nxpElement.Attribute(name: "TailEncodingFactor");
                encodingMode.NXPEncodingFactor.TailEncodingFactor = tailEncodingFactorActirbute.Value;
            }

            return encodingMode;
        }

        /*
         * Range情報を変換する
         */
        private static Range ConvertRange(XElement loopRangeElement)
        {
            // Start and End are both required; if either is missing, the result is null and no
            // partial range is built. Values pass through as read, so Start="100" End="4000" gives
            // Range(100, 4000); this method does not compare them.
            Range range = null;
            if (loopRangeElement != null)
            {
                var startAttribute = loopRangeElement.Attribute(name: "Start");
                var endAttbute = loopRangeElement.Attribute(name: "End");
                if (startAttribute != null && endAttbute != null)
                {
                    var start = Convert.ToInt32(value: startAttribute.Value);
                    var end = Convert.ToInt32(value: endAttbute.Value);
                    range = new Range(start, end);
                }
            }

            return range;
        }

        /*
         * Node情報を変換する
         */
        private static List<AmplitudeNode> ConvertNodes(XContainer nodesElement)
        {
            // Null is returned only for a null container. Otherwise the result is a list in
            // document order, which may be empty.
            List<AmplitudeNode> nodeList = null;
            var nodes = nodesElement?.Elements(name: "Node");
            if (nodes != null)
            {
                nodeList = new List<AmplitudeNode>();
                foreach (var node in nodes)
                {
                    // Missing coordinates default to 0.0. Present ones are parsed in invariant
                    // culture and throw FormatException on non-numeric text.
                    var abscissa = 0.0d;
                    var ordinate = 0.0d;

                    AmplitudeNode amplitudeNode = null;
                    var abscissaAttribute = node.Attribute(name: "Abscissa");
                    if (abscissaAttribute != null)
                    {
                        abscissa = Convert.ToDouble(value: abscissaAttribute.Value, provider: CultureInfo.InvariantCulture);
                    }

                    var ordinateAttribute = node.Attribute(name: "Ordinate");
                    if (ordinateAttribute != null)
                    {
                        ordinate = Convert.ToDouble(value: ordinateAttribute.Value, provider: CultureInfo.InvariantCulture);
                    }

                    // Type is matched exactly against the enum member names. Missing means Line,
                    // "Curve" means Curve, and any other text, including "curve", leaves
                    // amplitudeNode null so the node is dropped. For example, Abscissa="0.5"
                    // Ordinate="1" with no Type gives a Line node at (0.5, 1.0).
                    var typeAttribute = node.Attribute(name: "Type");
                    if (typeAttribute == null)
                    {
                        amplitudeNode = new AmplitudeNode(abscissa, ordinate, AmplitudeNodeType.Line);
                    }
                    else if (typeAttribute.Value == nameof(AmplitudeNodeType.Line))
                    {
                        amplitudeNode = new AmplitudeNode(abscissa, ordinate, AmplitudeNodeType.Line);
                    }
                    else if (typeAttribute.Value == nameof(AmplitudeNodeType.Curve))
                    {
                        amplitudeNode = new AmplitudeNode(abscissa, ordinate, AmplitudeNodeType.Curve);
                    }

                    if (amplitudeNode != null)
                    {
                        nodeList.Add(item: amplitudeNode);
                    }
                }
            }

            return nodeList;
        }

        /*
         * Adsr情報を変換する
         */
        private static AdsrSynthesize ConvertAdsrSynthesize(XContainer adsrElement)
        {
            // Each phase is an optional child read by ConverIndexRange. A phase lacking StartIndex
            // or EndIndex is skipped and keeps its default.
            AdsrSynthesize adsrSynthesize = null;
            if (adsrElement != null)
            {
                adsrSynthesize = new AdsrSynthesize();
                var attackElement = adsrElement.Element(name: "Attack");
                if (attackElement != null)
                {
                    var attackRange = ConverIndexRange(rangeElememt: attackElement);
                    if (attackRange != null)
                    {
                        adsrSynthesize.Attack = attackRange;
                    }
                }

                var decayElement = adsrElement.Element(name: "Decay");
                if (decayElement != null)
                {
                    var decayRange = ConverIndexRange(rangeElememt: decayElement);
                    if (decayRange != null)
                    {
                        adsrSynthesize.Decay = decayRange;
                    }
                }

                var sustainElement = adsrElement.Element(name: "Sustain");
                if (sustainElement != null)
                {
                    var sustainRange = ConverIndexRange(rangeElememt: sustainElement);
                    if (sustainRange != null)
                    {
                        adsrSynthesize.Sustain = sustainRange;
                    }
                }

                var releaseElement = adsrElement.Element(name: "Release");
                if (releaseElement != null)
                {
                    var releaseRange = ConverIndexRange(rangeElememt: releaseElement);
                    if (releaseRange != null)
                    {
                        adsrSynthesize.Release = releaseRange;
                    }
                }
            }

            return adsrSynthesize;
        }

        /*
         * IndexRange情報を変換する
         */
        private static Range ConverIndexRange(XElement rangeElememt)
        {
            // Works like ConvertRange but reads StartIndex and EndIndex. For example, Attack
            // StartIndex="0" EndIndex="3" gives Range(0, 3).
            Range range = null;
            if (rangeElememt != null)
            {
                var startIndexAttribute = rangeElememt.Attribute(name: "StartIndex");
                var endIndexAttribute = rangeElememt.Attribute(name: "EndIndex");
                if (startIndexAttribute != null && endIndexAttribute != null)
                {
                    var startIndex = Convert.ToInt32(value: startIndexAttribute.Value);
                    var endIndex = Convert.ToInt32(value: endIndexAttribute.Value);
                    range = new Range(startIndex, endIndex);
                }
            }

            return range;
        }

        /*
        * Vibrato情報を変換する
        */
        private static VibratoConfig ConvertVibratoConfig(XElement vibratoElement)
        {
            // The XML attribute Range fills Depth. Enable goes through Convert.ToBoolean, which
            // accepts "true" or "False" in any letter case but throws FormatException for "1" or
            // "yes".
            VibratoConfig vibratoConfig = null;
            if (vibratoElement != null)
            {
                vibratoConfig = new VibratoConfig();
                var enableAttribute = vibratoElement.Attribute(name: "Enable");
                if (enableAttribute != null)
                {
                    vibratoConfig.IsEnabled = Convert.ToBoolean(value: enableAttribute.Value);
                }

                var frequencyAttribute = vibratoElement.Attribute(name: "Frequency");
                if (frequencyAttribute != null)
                {
                    // Frequency and Range must be integers, so "5.5" throws FormatException. Delay
                    // accepts decimals in invariant culture.
                    vibratoConfig.Frequency = Convert.ToInt32(value: frequencyAttribute.Value);
                }

                var depthAttribute = vibratoElement.Attribute(name: "Range");
                if (depthAttribute != null)
                {
                    vibratoConfig.Depth = Convert.ToInt32(value: depthAttribute.Value);
                }

                var delayAttribute = vibratoElement.Attribute(name: "Delay");
                if (delayAttribute != null)
                {
                    vibratoConfig.Delay = Convert.ToDouble(value: delayAttribute.Value, provider: CultureInfo.InvariantCulture);
                }
            }

            return vibratoConfig;
        }


        /*
        * SourceFiles情報を変換する
        */
        private static List<SourceFile> ConvertSourceFiles(XContainer sourceFilesElement)
        {
            // Null only when SourceFiles is absent, which Initialization rejects first. Every
            // SourceFile child yields an entry, even with no attributes, parsed the same way as in
            // ConvertSourceFile.
            List<SourceFile> sourceFiles = null;
            if (sourceFilesElement != null)
            {
                sourceFiles = new List<SourceFile>();

                var elements = sourceFilesElement.Elements(name: "SourceFile");
                foreach (var sourceFileElement in elements)
                {
                    var sourceFile = new SourceFile();
                    var nameAttribute = sourceFileElement.Attribute(name: "Name");
                    if (nameAttribute != null)
                    {
                        sourceFile.Name = nameAttribute.Value;
                    }

                    // The attribute is spelled Samplerate with a lowercase r, so an XML attribute
                    // named SampleRate would not be found.
                    var samplerateAttribute = sourceFileElement.Attribute(name: "Samplerate");
                    if (samplerateAttribute != null)
                    {
                        sourceFile.SampleRate = Convert.ToInt32(value: samplerateAttribute.Value);
                    }

                    var lengthAttribute = sourceFileElement.Attribute(name: "Length");
                    if (lengthAttribute != null)
                    {
                        sourceFile.Length = Convert.ToInt32(value: lengthAttribute.Value);
                    }

                    var pitchBaseAttribute = sourceFileElement.Element(name: "Pitch")?.Attribute(name: "Base");
                    if (pitchBaseAttribute != null)
                    {
                        sourceFile.BasePitch = pitchBaseAttribute.Value;
                    }

                    var loopRangeElement = sourceFileElement.Element(name: "LoopRange");
                    if (loopRangeElement != null)
                    {
                        // A LoopRange lacking Start or End makes ConvertRange return null, and the
                        // source file keeps its default LoopRange.
                        var range = ConvertRange(loopRangeElement: loopRangeElement);
                        if (range != null)
                        {
                            sourceFile.LoopRange = range;
                        }
                    }

                    sourceFiles.Add(item: sourceFile);
                }
            }

            return sourceFiles;
        }

        /*
         * SourceFile情報を変換する
         */
        private static SourceFile ConvertSourceFile(XElement sourceFileElement)
        {
            // Converts the SourceFile nested inside an EvFile. Null is returned only for a null
            // element.
            SourceFile sourceFile = null;
            if (sourceFileElement != null)
            {
                sourceFile = new SourceFile();
                var nameAttribute = sourceFileElement.Attribute(name: "Name");
                if (nameAttribute != null)
                {
                    sourceFile.Name = nameAttribute.Value;
                }

                var samplerateAttribute = sourceFileElement.Attribute(name: "Samplerate");
                if (samplerateAttribute != null)
                {
                    sourceFile.SampleRate = Convert.ToInt32(value: samplerateAttribute.Value);
                }

                var lengthAttribute = sourceFileElement.Attribute(name: "Length");
                if (lengthAttribute != null)
                {
                    sourceFile.Length = Convert.ToInt32(value: lengthAttribute.Value);
                }

                var pitchBaseAttribute = sourceFileElement.Element(name: "Pitch")?.Attribute(name: "Base");
                if (pitchBaseAttribute != null)
                {
                    sourceFile.BasePitch = pitchBaseAttribute.Value;
                }

                var loopRangeElement = sourceFileElement.Element(name: "LoopRange");
                if (loopRangeElement != null)
                {
                    var range = ConvertRange(loopRangeElement: loopRangeElement);
                    if (range != null)
                    {
                        sourceFile.LoopRange = range;
                    }
                }
            }

            return sourceFile;
        }

        /*
         * EnvNode情報を変換する
         */
        private static List<AmplitudeNode> ConvertEnvNodes(XContainer envNodesElement)
        {
            // EnvNode entries use Type, Time and Percentage, a different attribute set from the
            // Node elements handled by ConvertNodes. Each element is kept even when none of its
            // attributes can be read.
            List<AmplitudeNode> nodes = null;
            if (envNodesElement != null)
            {
                nodes = new List<AmplitudeNode>();
                var nodeElements = envNodesElement.Elements(name: "EnvNode");
                foreach (var envNodeElement in nodeElements)
                {
                    var envNode = new AmplitudeNode();
                    var typeAttribute = envNodeElement.Attribute(name: "Type");
                    if (typeAttribute != null)
                    {
                        var envNodeType = AmplitudeNodeType.Line;
                        // Enum.TryParse is case-sensitive here. When it fails, envNode.Type is
                        // never assigned, and the node is still added, unlike ConvertNodes, which
                        // drops unknown types.
                        if (Enum.TryParse(value: typeAttribute.Value, result: out envNodeType))
                        {
                            envNode.Type = envNodeType;
                        }
                    }
                    var timeAttribute = envNodeElement.Attribute(name: "Time");
                    if (timeAttribute != null)
                    {
                        var time = 0.0d;
                        // NumberStyles.Any with en-US accepts forms such as " 1,250.5 " as 1250.5,
                        // along with currency symbols and exponents. Text that still fails leaves
                        // Time at its default instead of throwing.
                        if (double.TryParse(s: timeAttribute.Value, style: NumberStyles.Any, provider: new CultureInfo("en-US"), result: out time))
                        {
                            envNode.Time = time;
                        }
                    }
                    var percentageAttribute = envNodeElement.Attribute(name: "Percentage");
                    if (percentageAttribute != null)
                    {
                        var percentage = 0.0d;
                        // Percentage uses the same lenient parse, so "75" stores 75.0. This method
                        // applies no range limit to the value.
                        if (double.TryParse(s: percentageAttribute.Value, style: NumberStyles.Any, provider: new CultureInfo("en-US"), result: out percentage))
                        {
                            envNode.Percentage = percentage;
                        }
                    }

                    nodes.Add(item: envNode);
                }
            }

            return nodes;
        }

        /*
         * EvFile情報を変換する
         */
        private static EvFile ConvertEvFile(XElement evFileElement)
        {
            // Name, the nested SourceFile, EnvNodes and ADSR are all optional, and missing parts
            // leave EvFile defaults. The nested SourceFile is converted into a full SourceFile
            // object.
            EvFile evFile = null;
            if (evFileElement != null)
            {
                evFile = new EvFile();
                var nameAttribute = evFileElement.Attribute(name: "Name");
                if (nameAttribute != null)
                {
                    evFile.Name = nameAttribute.Value;
                }

                var sourceFileElement = evFileElement.Element(name: "SourceFile");
                if (sourceFileElement != null)
                {
                    evFile.SourceFile = ConvertSourceFile(sourceFileElement: sourceFileElement);
                }

                var evNodes = evFileElement.Element(name: "EnvNodes");
                if (evNodes != null)
                {
                    evFile.EnvNodes = ConvertEnvNodes(envNodesElement: evNodes);
                }

                var adsrElement = evFileElement.Element(name: "ADSR");
                if (adsrElement != null)
                {
                    evFile.ADSR = ConvertAdsrSynthesize(adsrElement: adsrElement);
                }
            }

            return evFile;
        }

        /*
         * EV1 Files 情報を変換する
         */
        private static List<EvFile> ConvertEv1Files(XContainer ev1FilesElement)
        {
            // Null when Ev1Files is absent, and an empty list when it has no EvFile children.
            List<EvFile> ev1Files = null;
            if (ev1FilesElement != null)
            {
                ev1Files = new List<EvFile>();

                var evFiles = ev1FilesElement.Elements(name: "EvFile");
                foreach (var evFileElement in evFiles)
                {
                    // ConvertEvFile returns null only for a null element, so each EvFile child is
                    // added in document order.
                    var ev = ConvertEvFile(evFileElement: evFileElement);
                    if (ev != null)
                    {
                        ev1Files.Add(item: ev);
                    }
                }
            }

            return ev1Files;
        }

        /*
         * EV2 Files 情報を変換する
         */
        private static List<EvFile> ConvertEv2Files(XContainer ev2FilesElement)
        {
            // Same logic as ConvertEv1Files, applied to the Ev2Files element: null when absent,
            // empty when it has no EvFile children.
            List<EvFile> ev2Files = null;
            if (ev2FilesElement != null)
            {
                ev2Files = new List<EvFile>();

                var evFiles = ev2FilesElement.Elements(name: "EvFile");
                foreach (var evFileElement in evFiles)
                {
                    var ev = ConvertEvFile(evFileElement: evFileElement);
                    if (ev != null)
                    {
                        ev2Files.Add(item: ev);
                    }
                }
            }

            return ev2Files;
        }

        /*
         * Env Files 情報を変換する
         */
        private static List<EvFile> ConvertEnvFiles(XContainer envFilesElement)
        {
            // EnvFiles children are also named EvFile and produce the same EvFile type as the two
            // EV lists. An absent EnvFiles element gives null.
            List<EvFile> envFiles = null;
            if (envFilesElement != null)
            {
                envFiles = new List<EvFile>();

                var evFiles = envFilesElement.Elements(name: "EvFile");
                foreach (var evFileElement in evFiles)
                {
                    var ev = ConvertEvFile(evFileElement: evFileElement);
                    if (ev != null)
                    {
                        envFiles.Add(item: ev);
                    }
                }
            }

            return envFiles;
        }
    }

}
