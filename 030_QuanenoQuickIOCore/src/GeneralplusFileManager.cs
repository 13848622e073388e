/*
 * Loads a WAV file whose RIFF header carries a "gev2" chunk of lighting actions and turns those
 * actions into one TelrevanSync per channel. Read decodes the audio, walks the "geio" channel
 * lists and the "gegp" multi-action list, and rejects files with unknown actions or bad multi
 * indexes. It then runs each action's CalculateSignal in file order against that channel's sync.
 * The extension methods below are the shared helpers that those CalculateSignal implementations
 * call. They scale levels to percent, clip node lists to the sample range, and apply the reverse,
 * invert and offset transforms.
 */
using Quaneno.Audio;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.Quick_IO.Core {
    public static class GeneralplusFileManager {
        public static Tuple<bool, GeaxFile> Read(string filePath) {
            try {
                // One reusable instance per action type; each record is read into it and then
                // cloned.
                var action = new Dictionary<ushort, IGeneralplusAction> {
                    { (ushort)GeneralplusActionType.LevelControl,new LevelControlGeneralplusAction() },
                    { (ushort)GeneralplusActionType.Ramp,new RampGeneralplusAction() },
                    { (ushort)GeneralplusActionType.Flashing,new FlashingGeneralplusAction() },
                    { (ushort)GeneralplusActionType.AutoTalkByLevel,new AutoTalkByLevelGeneralplusAction() },
                    { (ushort)GeneralplusActionType.Multi,new MultiGeneralplusAction() },
                    { (ushort)GeneralplusActionType.Unknown,new UnknownGeneralplusAction() },
                };
                var multiAction = new Dictionary<ushort, IMultiGeneralplusAction> {
                    { (ushort)MultiGeneralplusActionType.ColorFlyerByTrack,new ColorFlyerByTrackGeneralplusAction() },
                    { (ushort)MultiGeneralplusActionType.LEDMagician,new LEDMagicianGeneralplusAction() },
                    { (ushort)MultiGeneralplusActionType.Unknown,new UnknownMultiGeneralplusAction() },
                };
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                    var memoryStream = new MemoryStream();
                    var length = stream.Length;
                    var bytes = new byte[length];
                    stream.Read(bytes, 0, (int)length);
                    memoryStream.Write(bytes, 0, (int)length);
                    memoryStream.Position = 0;
                    // The audio decoder and the RIFF header parser each get their own copy of the
                    // bytes, so they do not move memoryStream, which the BinaryReader below reads
                    // from its own offsets.
                    var audioSourceResult = AudioManager.Read(new MemoryStream(memoryStream.ToArray()), new Audio.Core.AudioReadConfigure { FileType = FileType.WAV });
                    if (!audioSourceResult.IsReadOk || audioSourceResult.AudioSource is not Audio.Core.IRawAudioSource rawAudioSource) {
                        return new Tuple<bool, GeaxFile>(false, null);
                    }
                    GeaxFile geaxFile = new GeaxFile(rawAudioSource);
                    // This fails when there is no header, and also when no chunk is named "gev2".
                    // An empty chunk list also fails, because All is then true.
                    if (!RiffFileManager.TryGetRiffFileHeader(new MemoryStream(memoryStream.ToArray()), out RiffFileHeader header) || header.Chunks.All((chunk) => chunk.IdentifierAsString != "gev2")) {
                        return new Tuple<bool, GeaxFile>(false, null);
                    }
                    RiffChunk riffChunk = header.Chunks.FirstOrDefault((chunk) => chunk.IdentifierAsString == "gev2");
                    Dictionary<short, List<IGeneralplusAction>> datas = [];
                    List<IMultiGeneralplusAction> multiDatas = [];
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
                        binaryReader.BaseStream.Position = riffChunk.StreamPosition;
                        // The chunk body is a run of sub-chunks, each made of a 4-byte ASCII
                        // identifier and an Int32 length. Reading stops once the position reaches
                        // StreamPosition plus Length.
                        while (binaryReader.BaseStream.Position < riffChunk.StreamPosition + riffChunk.Length) {
                            string identifier = Encoding.ASCII.GetString(binaryReader.ReadBytes(4));
                            int length2 = binaryReader.ReadInt32();
                            int count = 0;
                            // The "geio" and "gegp" cases ignore length2. They rely on their
                            // record count and per-record lengths to end exactly at the next
                            // sub-chunk. Any other identifier is skipped by its length.
                            switch (identifier) {
                                case "geio": {
                                        List<IGeneralplusAction> list = [];
                                        short index = binaryReader.ReadInt16();
                                        count = binaryReader.ReadInt32();
                                        for (int i = 0; i < count; i++) {
                                            // The record length counts its own two bytes, so
                                            // subtracting 2 gives the bytes from the type word
                                            // onward, measured from position. For example, a
                                            // length of 40 leaves 38. If Serialize consumes 30 of
                                            // them, the next line skips the remaining 8, so
                                            // records longer than a reader expects stay aligned.
                                            int length3 = binaryReader.ReadUInt16() - 2;
                                            long position = binaryReader.BaseStream.Position;
                                            ushort type = binaryReader.ReadUInt16();
                                            // An unrecognised type falls back to the Unknown
                                            // reader, which rereads the type word itself.
                                            IGeneralplusAction generalplusAction = action[action.ContainsKey(type) ? type : (ushort)GeneralplusActionType.Unknown];
                                            generalplusAction.Serialize(binaryReader);
                                            binaryReader.ReadBytes((int)(length3 - (binaryReader.BaseStream.Position - position)));
                                            list.Add(generalplusAction.Clone());
                                        }
                                        // A repeated channel index makes Dictionary.Add throw, and
                                        // the catch below turns that into a failed read.
                                        datas.Add(index, list);
                                        break;
                                    }
                                case "gegp": {
                                        count = binaryReader.ReadInt32();
                                        for (int i = 0; i < count; i++) {
                                            int length4 = binaryReader.ReadUInt16() - 2;
                                            long position = binaryReader.BaseStream.Position;
                                            ushort type = binaryReader.ReadUInt16();
                                            IMultiGeneralplusAction multiGeneralplusAction = multiAction[multiAction.ContainsKey(type) ? type : (ushort)MultiGeneralplusActionType.Unknown];
                                            multiGeneralplusAction.Serialize(binaryReader);
                                            binaryReader.ReadBytes((int)(length4 - (binaryReader.BaseStream.Position - position)));
                                            multiDatas.Add(multiGeneralplusAction.Clone());
                                        }
                                        break;
                                    }
                                default:
                                    binaryReader.BaseStream.Position += length2;
                                    break;
                            }
                        }
                    }
                    // Unknown actions are only checked here, after all records have been read, and
                    // any one of them fails the whole file.
                    if (datas.Where((signal) => signal.Value.Count > 0).Any((signal) => signal.Value.Any((data) => data.Type == GeneralplusActionType.Unknown)) || multiDatas.Any((signal) => signal.Type == MultiGeneralplusActionType.Unknown)) {
                        return new Tuple<bool, GeaxFile>(false, null);
                    }
                    foreach (var item in datas.Where((signal) => signal.Value.Count > 0)) {
                        // Each non-empty channel gets a fresh sync covering the whole audio. Its
                        // actions then write into it in file order, so a later action overwrites
                        // an earlier one where their ranges overlap.
                        TelrevanSync telrevanSync = new TelrevanSync(rawAudioSource.Format.SampleCount, rawAudioSource.Format.SamplesPerSecond);
                        foreach (var data in item.Value) {
                            if (data.Type == GeneralplusActionType.Multi) {
                                // A Multi action only points at an entry in the "gegp" list; an
                                // index past the end of that list fails the read.
                                if (multiDatas.Count <= data.Index) {
                                    return new Tuple<bool, GeaxFile>(false, null);
                                }
                                multiDatas[data.Index].CalculateSignal(rawAudioSource.SampleDatas, rawAudioSource.Format.SamplesPerSecond, telrevanSync, item.Key);
                            }
                            else {
                                data.CalculateSignal(rawAudioSource.SampleDatas, rawAudioSource.Format.SamplesPerSecond, telrevanSync, item.Key);
                            }
                        }
                        geaxFile.Syncs.Add(item.Key, telrevanSync);
                    }
                    return new Tuple<bool, GeaxFile>(true, geaxFile);
                }
            }
            catch {
                return new Tuple<bool, GeaxFile>(false, null);
            }
        }

        /// <summary>
        /// Clamps the raw level into [LowLevel, HighLevel] and scales it from 0–255 to a percent.
        /// For example, 200 with HighLevel 180 becomes 180, and 180 / 255 × 100 = 70.59, which
        /// rounds to 71. LowLevel is tested first. A clamped level above 651 rounds past 255, and
        /// Convert.ToByte then throws.
        /// </summary>
        internal static byte CalculateValue(this IBaseGeneralplusAction action, ushort value) {
            var level = value;
            if (level < action.LowLevel) {
                level = action.LowLevel;
            }
            else if (level > action.HighLevel) {
                level = action.HighLevel;
            }
            return Convert.ToByte(Math.Round(level / 255d * 100d, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Clips the nodes to the sample range and applies Reverse, then Invert, then the level
        /// offset to their positions and levels. Each of these transforms also stamps its own block
        /// over the clipped span of SignalActionData, so the last transform applied wins there. The
        /// finished nodes go into DataTurningPoints. An empty list does nothing.
        /// </summary>
        internal static void AddNodesRange(this IBaseGeneralplusAction action, TelrevanSync sync, int sampleCount, List<TelrevanNode> collection) {
            if (collection.Count > 0) {
                (int startAddress, int endAddress) = action.FixNodes(collection, sampleCount);
                if (action.Reverse) {
                    List<TelrevanNode> nodes = [];
                    foreach (var node in collection) {
                        // Mirrors positions inside the span, s' = end - s + start. With a span of
                        // 100–300, a node at 120 moves to 280. The list keeps its original order,
                        // so the positions now run downward.
                        nodes.Add(new TelrevanNode(endAddress - node.Sample + startAddress, node.Level));
                    }
                    collection = nodes;
                    NormalSignalActionBlock normalSignalActionBlock = new NormalSignalActionBlock(LevelType.REVERSE, startAddress, endAddress);
                    for (int i = startAddress; i <= endAddress; i++) {
                        sync.SignalActionData[i] = normalSignalActionBlock;
                    }
                }
                if (action.Invert) {
                    List<TelrevanNode> nodes = [];
                    foreach (var node in collection) {
                        // Levels are percents here, so inverting maps 30 to 70.
                        nodes.Add(new TelrevanNode(node.Sample, 100 - node.Level));
                    }
                    collection = nodes;
                    NormalSignalActionBlock normalSignalActionBlock = new NormalSignalActionBlock(LevelType.INVERT, startAddress, endAddress);
                    for (int i = startAddress; i <= endAddress; i++) {
                        sync.SignalActionData[i] = normalSignalActionBlock;
                    }
                }
                if (action.LevelOffset != 0) {
                    List<TelrevanNode> nodes = [];
                    foreach (var node in collection) {
                        // The offset is scaled from 0–255 to percent and the result is clamped to
                        // 0–100. For example, an offset of -51 becomes -20, so a level of 10
                        // becomes 0.
                        var value = node.Level + Convert.ToInt32(Math.Round(action.LevelOffset / 255d * 100d, MidpointRounding.AwayFromZero));
                        if (value > 100) {
                            value = 100;
                        }
                        if (value < 0) {
                            value = 0;
                        }
                        nodes.Add(new TelrevanNode(node.Sample, value));
                    }
                    collection = nodes;
                    // The percent must fit an sbyte, so an offset magnitude above 325 makes
                    // Convert.ToSByte throw.
                    OffsetSignalActionBlock offsetSignalAction = new OffsetSignalActionBlock(Convert.ToSByte(Math.Round(action.LevelOffset / 255d * 100d, MidpointRounding.AwayFromZero)), startAddress, endAddress);
                    for (int i = startAddress; i <= endAddress; i++) {
                        sync.SignalActionData[i] = offsetSignalAction;
                    }
                }
                sync.DataTurningPoints.AddNodesRange(sampleCount, new Selected() { EndAddress = endAddress, StartAddress = startAddress }, collection, true);
            }
        }

        /// <summary>
        /// Trims a node list to the action's address range and edits the list in place. When
        /// shiftPosition is non-zero, it prepends a node at StartAddress with GetData's value there
        /// and drops the earlier nodes. If the last node is not at EndAddress, it adds one there
        /// and drops the later nodes. The list must not be empty.
        /// </summary>
        internal static void GetRange(this IBaseGeneralplusAction action, List<TelrevanNode> nodes, int shiftPosition) {
            List<TelrevanNode> list = [];
            if (shiftPosition != 0) {
                var data = nodes.GetData(action.StartAddress, true);
                nodes.Insert(0, new TelrevanNode(action.StartAddress, data));
                list.Clear();
                list.AddRange(nodes.Where((node) => node.Sample >= action.StartAddress));
                nodes.Clear();
                nodes.AddRange(list);
            }
            if (nodes[nodes.Count - 1].Sample != action.EndAddress) {
                var data2 = nodes.GetData(action.EndAddress, true);
                nodes.Add(new TelrevanNode(action.EndAddress, data2));
                list.Clear();
                list.AddRange(nodes.Where((node) => node.Sample <= action.EndAddress));
                nodes.Clear();
                nodes.AddRange(list);
            }
        }

        /// <summary>
        /// Clips the nodes in place to [0, sampleCount - 1] and returns the lowest and highest
        /// positions left. Only the last and first nodes are checked, so the list is expected in
        /// ascending order. Nodes past either end are removed and replaced by one boundary node
        /// carrying GetData's value at that boundary. For example, nodes at -50 and 1200 with 1000
        /// samples become nodes at 0 and 999, and the method returns (0, 999). An empty list
        /// returns (0, 0).
        /// </summary>
        internal static Tuple<int, int> FixNodes(this IBaseGeneralplusAction action, List<TelrevanNode> collection, int sampleCount) {
            if (collection.Count > 0) {
                if (collection[collection.Count - 1].Sample >= sampleCount) {
                    var data = collection.GetData(sampleCount - 1, true);
                    List<TelrevanNode> removeNodes = [];
                    foreach (var node in collection) {
                        if (node.Sample >= sampleCount) {
                            removeNodes.Add(node);
                        }
                    }
                    foreach (var node in removeNodes) {
                        collection.Remove(node);
                    }
                    collection.Add(new TelrevanNode(sampleCount - 1, data));
                }
                if (collection[0].Sample < 0) {
                    var data = collection.GetData(0, true);
                    List<TelrevanNode> removeNodes = [];
                    foreach (var node in collection) {
                        if (node.Sample < 0) {
                            removeNodes.Add(node);
                        }
                    }
                    foreach (var node in removeNodes) {
                        collection.Remove(node);
                    }
                    collection.Insert(0, new TelrevanNode(0, data));
                }
                var endAddress = 0;
                var startAddress = sampleCount;
                foreach (var node in collection) {
                    if (node.Sample > endAddress) {
                        endAddress = (int)node.Sample;
                    }
                    if (node.Sample < startAddress) {
                        startAddress = (int)node.Sample;
                    }
                }
                return new Tuple<int, int>(startAddress, endAddress);
            }
            return new Tuple<int, int>(0, 0);
        }
    }
}
