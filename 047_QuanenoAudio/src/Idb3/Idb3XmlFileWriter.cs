/*
 * Turns an Idb3XmlFile object into an XML document and saves it to a stream, doing all of the work
 * in Dispose, which Close also calls. Dispose builds a root element and appends its sections in a
 * fixed order: format version, tool information, IDB type, file info, source files, the EV1, EV2
 * and ENV lists, instruments and percussions. Each section comes from a converter that returns
 * null for null input, and a null result is left out of its parent. Patches are expanded through
 * the patch, sub-patch, node, ADSR and vibrato converters, and a second Dispose does nothing.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// IDB3 XML 文件格式写入类。
    /// </summary>
    internal class Idb3XmlFileWriter : IDisposable
    {
        /// <summary>
        /// 获取待写入的 Idb3 XML 文件对象。
        /// </summary>
        internal Idb3XmlFile Idb3XmlFile { get; }

        /// <summary>
        /// Destination of the XML. It is written to only in Dispose and is never disposed here, so
        /// the caller keeps ownership of it.
        /// </summary>
        private readonly Stream _xmlStream;
        
        /// <summary>
        /// Set at the start of Dispose so that the document is built and saved at most once per
        /// writer.
        /// </summary>
        private bool _dispose = false;

        #region 静态方法

        /// <summary>
        /// 将 Idb3 文件版本转化为 XML 元素。
        /// </summary>
        private static XElement ConvertFormatVersionElement(Version version)
        {
            XElement result = null;

            if (version != null)
            {
                result = new XElement("FormatVersion");
                result.SetAttributeValue("Major", version.Major.ToString());
                result.SetAttributeValue("Minor", version.Minor.ToString());
                // Version.Build and Revision are -1 when the Version holds only major and minor,
                // so new Version(1, 2) is written as Major 1, Minor 2, Build -1, Revision -1.
                result.SetAttributeValue("Build", version.Build.ToString());
                result.SetAttributeValue("Revision", version.Revision.ToString());
            }

            return result;
        }

        /// <summary>
        /// 将工具信息转化为 XML 元素。
        /// </summary>
        private static XElement ConvertToolInformationElement(ToolInformation toolInformation)
        {
            XElement result = null;

            if (toolInformation != null)
            {
                result = new XElement("ToolInformation");
                result.SetAttributeValue("Name", toolInformation.Name);
                result.SetAttributeValue("Major", toolInformation.Version.Major.ToString());
                result.SetAttributeValue("Minor", toolInformation.Version.Minor.ToString());
                result.SetAttributeValue("Build", toolInformation.Version.Build.ToString());
                result.SetAttributeValue("Revision", toolInformation.Version.Revision.ToString());
            }

            return result;
        }

        /// <summary>
        /// 将 IDB 文件类型转化为 XML 元素。
        /// </summary>
        private static XElement ConvertIdbTypeElement(IdbType type)
        {
            // Unlike the other converters this one never returns null, so an IdbType element is
            // always written, holding the enum member's name.
            XElement result = new XElement("IdbType");
            result.SetAttributeValue("Type", type.ToString());
            return result;
        }

        /// <summary>
        /// 将 IDB 文件基本信息转化为 XML 元素。
        /// </summary>
        private static XElement ConvertIdbFileInfoElement(IdbFileInfo idbFileInfo)
        {
            XElement result = null;

            if (idbFileInfo == null)
            {
                return result;
            }

            result = new XElement("IdbFileInfo");
            // SetAttributeValue with a null value writes no attribute, so a null field here leaves
            // its attribute out instead of writing an empty one.
            result.SetAttributeValue("IcSeries", idbFileInfo.IcSeries);
            result.SetAttributeValue("IcBody", idbFileInfo.IcBody);
            result.SetAttributeValue("Type", idbFileInfo.Type);
            result.SetAttributeValue("IxbeZoSubpatchCount", idbFileInfo.IxbeZoSubpatchCount);
            return result;
        }

        /// <summary>
        /// 将乐器音色元素转化为 XML 元素。
        /// </summary>
        private XElement ConvertInstrumentsElement(List<Patch> instruments)
        {
            XElement result = null;

            if (instruments != null)
            {
                result = new XElement("Patches");
                // Instruments and percussions both become Patches elements, so only this Name
                // attribute tells the two lists apart.
                result.SetAttributeValue("Name", "Instruments");

                // Null patches make ConvertPatchElement return null and are dropped here; an empty
                // list still yields an empty Patches element.
                foreach (var patchElement in instruments.Select(ConvertPatchElement)
                    .Where(patchElement => patchElement != null))
                {
                    result.Add(patchElement);
                }
            }

            return result;
        }

        /// <summary>
        /// 将打击乐表元素转化为 XML 元素。
        /// </summary>
        private XElement ConvertPercussionsElement(List<Patch> percussions)
        {
            XElement result = null;

            if (percussions != null)
            {
                result = new XElement("Patches");
                result.SetAttributeValue("Name", "Percussions");

                foreach (var patchElement in percussions.Select(ConvertPatchElement)
                    .Where(patchElement => patchElement != null))
                {
                    result.Add(patchElement);
                }
            }

            return result;
        }

        /// <summary>
        /// 将源文件元素列表转化为 XML 元素。
        /// </summary>
        private static XElement ConvertSourceFilesElement(List<SourceFile> sourceFiles)
        {
            XElement result = null;

            if (sourceFiles != null)
            {
                result = new XElement("SourceFiles");

                foreach (SourceFile sourceFile in sourceFiles)
                {
                    XElement sourceFileElement = new XElement("SourceFile");
                    sourceFileElement.SetAttributeValue("Name", sourceFile.Name);
                    sourceFileElement.SetAttributeValue("Samplerate", sourceFile.SampleRate);
                    sourceFileElement.SetAttributeValue("Length", sourceFile.Length);
                    // The element is attached before its children are added; XElement is a
                    // reference, so the Pitch and LoopRange added afterwards still appear in the
                    // output.
                    result.Add(sourceFileElement);
                    
                    XElement pitchElement = new XElement("Pitch");
                    pitchElement.SetAttributeValue("Base", sourceFile.BasePitch);
                    sourceFileElement.Add(pitchElement);

                    // LoopRange is always written; when there is no loop range it is an empty
                    // element with no Start or End.
                    XElement loopRangeElement = new XElement("LoopRange");
                    if (sourceFile.LoopRange != null)
                    {
                        loopRangeElement.SetAttributeValue("Start", sourceFile.LoopRange.StartIndex);
                        loopRangeElement.SetAttributeValue("End", sourceFile.LoopRange.EndIndex);
                    }
                    sourceFileElement.Add(loopRangeElement);
                }
            }

            return result;
        }

        /// <summary>
        /// 将源文件元素转化为 XML 元素。
        /// </summary>
        private static XElement ConvertSourceFileElement(SourceFile sourceFile)
        {
            // Produces the same markup as one entry of ConvertSourceFilesElement; the EV1 and EV2
            // converters use it for the source file that each EV file holds.
            XElement result = null;

            if (sourceFile != null)
            {
                result = new XElement("SourceFile");
                result.SetAttributeValue("Name", sourceFile.Name);
                result.SetAttributeValue("Samplerate", sourceFile.SampleRate);
                result.SetAttributeValue("Length", sourceFile.Length);
                
                XElement pitchElement = new XElement("Pitch");
                pitchElement.SetAttributeValue("Base", sourceFile.BasePitch);
                result.Add(pitchElement);

                XElement loopRangeElement = new XElement("LoopRange");
                if (sourceFile.LoopRange != null)
                {
                    loopRangeElement.SetAttributeValue("Start", sourceFile.LoopRange.StartIndex);
                    loopRangeElement.SetAttributeValue("End", sourceFile.LoopRange.EndIndex);
                }
                result.Add(loopRangeElement);
            }

            return result;
        }

        /// <summary>
        /// 将包络节点元素列表转化为 XML 元素。
        /// </summary>
        private static XElement ConvertEnvNodesElement(List<Idb2.AmplitudeNode> envNodes)
        {
            XElement result = null;
            
            if (envNodes != null)
            {
                result = new XElement("EnvNodes");
                foreach (Idb2.AmplitudeNode node in envNodes)
                {
                    XElement nodeElement = new XElement("EnvNode");
                    // The enum is written by its member name and the doubles in XML number form,
                    // so Time and Percentage always use a dot as the decimal separator regardless
                    // of culture.
                    nodeElement.SetAttributeValue("Type", node.Type);
                    nodeElement.SetAttributeValue("Time", node.Time);
                    nodeElement.SetAttributeValue("Percentage", node.Percentage);
                    result.Add(nodeElement);
                }
            }

            return result;
        }

        /// <summary>
        /// 将模拟电路控制器 EV1 波形元素列表转化为 XML 元素。
        /// </summary>
        private static XElement ConvertEv1FilesElement(List<EvFile> ev1Files)
        {
            XElement result = null;

            if (ev1Files != null)
            {
                result = new XElement("Ev1Files");

                foreach (EvFile file in ev1Files)
                {
                    // Each EV1 entry becomes an EvFile element with optional SourceFile and
                    // EnvNodes children.
                    XElement fileElement = new XElement("EvFile");
                    fileElement.SetAttributeValue("Name", file.Name);
                    result.Add(fileElement);
                    
                    XElement sourceFileElement = ConvertSourceFileElement(file.SourceFile);
                    if (sourceFileElement != null)
                    {
                        fileElement.Add(sourceFileElement);
                    }
                    
                    XElement envNodesElement = ConvertEnvNodesElement(file.EnvNodes);
                    if (envNodesElement != null)
                    {
                        fileElement.Add(envNodesElement);
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// 将模拟电路控制器 EV2 波形元素列表转化为 XML 元素。
        /// </summary>
        private static XElement ConvertEv2FilesElement(List<EvFile> ev2Files)
        {
            XElement result = null;

            if (ev2Files != null)
            {
                result = new XElement("Ev2Files");

                foreach (EvFile file in ev2Files)
                {
                    XElement fileElement = new XElement("EvFile");
                    fileElement.SetAttributeValue("Name", file.Name);
                    result.Add(fileElement);
                    
                    XElement sourceFileElement = ConvertSourceFileElement(file.SourceFile);
                    if (sourceFileElement != null)
                    {
                        fileElement.Add(sourceFileElement);
                    }
                    
                    XElement envNodesElement = ConvertEnvNodesElement(file.EnvNodes);
                    if (envNodesElement != null)
                    {
                        fileElement.Add(envNodesElement);
                    }
                    
                    // Only EV2 entries get an ADSR child; EV1 and ENV entries use the same EvFile
                    // element name without one.
                    XElement adsrElement = ConvertAdsrElement(file.ADSR);
                    if (adsrElement != null)
                    {
                        fileElement.Add(adsrElement);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 将数字电路控制器 ENV 波形元素列表转化为 XML 元素。
        /// </summary>
        private static XElement ConvertEnvFilesElement(List<EvFile> envFiles)
        {
            XElement result = null;

            if (envFiles != null)
            {
                result = new XElement("EnvFiles");

                foreach (EvFile file in envFiles)
                {
                    // ENV entries hold only their name and envelope nodes, with no source file.
                    XElement fileElement = new XElement("EvFile");
                    fileElement.SetAttributeValue("Name", file.Name);
                    result.Add(fileElement);

                    XElement envNodesElement = ConvertEnvNodesElement(file.EnvNodes);
                    if (envNodesElement != null)
                    {
                        fileElement.Add(envNodesElement);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 将音色元素转化为 XML 元素。
        /// </summary>
        private XElement ConvertPatchElement(Patch patch)
        {
            XElement result = null;

            if (patch != null)
            {
                result = new XElement("Patch");
                // Number and name become attributes; the sub-patches go under one SubPatches
                // child, which is left out only when the list is null.
                result.SetAttributeValue("Number", patch.Number);
                result.SetAttributeValue("Name", patch.Name);

                XElement subPatchesElement = ConvertSubPatchesElement(patch.SubPatches);
                if (subPatchesElement != null)
                {
                    result.Add(subPatchesElement);
                }
            }

            return result;
        }

        /// <summary>
        /// 将子音色元素列表转化为 XML 元素。
        /// </summary>
        private XElement ConvertSubPatchesElement(List<SubPatch> subPatches)
        {
            XElement result = null;

            if (subPatches != null)
            {
                result = new XElement("SubPatches");

                // Null sub-patches are skipped, so SubPatches holds one SubPatch for each non-null
                // entry, in list order.
                foreach (XElement subPatchElement in subPatches.Select(ConvertSubPatchElement)
                    .Where(subPatchElement => subPatchElement != null))
                {
                    result.Add(subPatchElement);
                }
            }

            return result;
        }

        /// <summary>
        /// 将子音色元素转化为 XML 元素。
        /// </summary>
        private static XElement ConvertSubPatchElement(SubPatch subPatch)
        {
            XElement result = null;

            if (subPatch != null)
            {
                result = new XElement("SubPatch");
                // A null Name is not equal to string.Empty and passes this test, but
                // SetAttributeValue with null writes nothing, so the attribute is left out for
                // both empty and null names.
                if (subPatch.Name != string.Empty)
                {
                    result.SetAttributeValue("Name", subPatch.Name);
                }

                if (subPatch.SynthesizeMode != string.Empty)
                {
                    result.SetAttributeValue("SynthesizeMode", subPatch.SynthesizeMode);
                }

                // The time is written only when positive, so 0 or a negative value leaves the
                // attribute out; the attribute name is SynthesizeWavTime.
                if (subPatch.SynthesizedWavTime > 0)
                {
                    result.SetAttributeValue("SynthesizeWavTime", subPatch.SynthesizedWavTime);
                }

                // Pitch is always written; Base, Min and Max each appear only when that string is
                // neither empty nor null.
                XElement pitchElement = new XElement("Pitch");
                if (subPatch.BasePitch != string.Empty)
                {
                    pitchElement.SetAttributeValue("Base", subPatch.BasePitch);
                }

                if (subPatch.MinPitch != string.Empty)
                {
                    pitchElement.SetAttributeValue("Min", subPatch.MinPitch);
                }

                if (subPatch.MaxPitch != string.Empty)
                {
                    pitchElement.SetAttributeValue("Max", subPatch.MaxPitch);
                }
                result.Add(pitchElement);

                // SourceFile is always written and here carries only subPatch.SourceFile as its
                // Name, not the Pitch and LoopRange markup made by ConvertSourceFileElement.
                XElement sourceFileElement = new XElement("SourceFile");
                if (subPatch.SourceFile != null)
                {
                    sourceFileElement.SetAttributeValue("Name", subPatch.SourceFile);
                }
                result.Add(sourceFileElement);

                // A null EnvFile passes this test too and yields an EnvFile element with no Name
                // attribute; only an empty string leaves the element out.
                if (subPatch.EnvFile != string.Empty)
                {
                    XElement envFileElement = new XElement("EnvFile");
                    envFileElement.SetAttributeValue("Name", subPatch.EnvFile);
                    result.Add(envFileElement);
                }

                // EncodingFactor is always written. It holds one child for each chip family whose
                // factor is non-null, in the order IxbeZo, NY6, VALRATRA, NXP.
                XElement encodingModeElement = new XElement("EncodingFactor");
                // With a null EncodingMode nothing is added to EncodingFactor, but the empty
                // element is still written below.
                var defaultEncodingMode = subPatch.EncodingMode;
                if (defaultEncodingMode != null)
                {
                    if (defaultEncodingMode.IxbeZoEncodingFactor != null)
                    {
                        XElement ixbeZoElement = new XElement("IxbeZo");
                        ixbeZoElement.SetAttributeValue("HeadEncodingFactor", subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor);
                        ixbeZoElement.SetAttributeValue("TailEncodingFactor", subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor);
                        encodingModeElement.Add(ixbeZoElement);
                    }

                    if (defaultEncodingMode.NY6EncodingFactor != null)
                    {
                        XElement ny6Element = new XElement("NY6");
                        ny6Element.SetAttributeValue("HeadEncodingFactor", subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor);
                        ny6Element.SetAttributeValue("TailEncodingFactor", subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor);
                        encodingModeElement.Add(ny6Element);
                    }

                    if (defaultEncodingMode.NY7EncodingFactor != null)
                    {
                        // The NY7 factor is written under the element name VALRATRA.
                        XElement ny7Element = new XElement("VALRATRA");
                        ny7Element.SetAttributeValue("HeadEncodingFactor", subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor);
                        ny7Element.SetAttributeValue("TailEncodingFactor", subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor);
                        encodingModeElement.Add(ny7Element);
                    }

                    if (defaultEncodingMode.NXPEncodingFactor != null)
                    {
                        // The variable name is reused from the VALRATRA branch, but the element written
                        // here is "NXP".
                        XElement ny7Element = new XElement("NXP");
                        ny7Element.SetAttributeValue("HeadEncodingFactor", subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor);
                        ny7Element.SetAttributeValue("TailEncodingFactor", subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor);
                        encodingModeElement.Add(ny7Element);
                    }
                }
                result.Add(encodingModeElement);

                // Empty when the sub-patch has no loop range, as in the source file converters.
                XElement loopRangeElement = new XElement("LoopRange");
                if (subPatch.LoopRange != null)
                {
                    loopRangeElement.SetAttributeValue("Start", subPatch.LoopRange.StartIndex);
                    loopRangeElement.SetAttributeValue("End", subPatch.LoopRange.EndIndex);
                }
                result.Add(loopRangeElement);

                // Source and synthesized envelopes share ConvertNodesElement and differ only in
                // element name; each is left out when its list is null.
                XElement sourceNodeElement = ConvertNodesElement(subPatch.SourceNodes, "SourceNodes");
                if (sourceNodeElement != null)
                {
                    result.Add(sourceNodeElement);
                }
                
                XElement synthesizeNodesElement = ConvertNodesElement(subPatch.SynthesizeNodes, "SynthesizeNodes");
                if (synthesizeNodesElement != null)
                {
                    result.Add(synthesizeNodesElement);
                }

                // ADSR and Vibrato are added only when the sub-patch holds them.
                XElement adsrElement = ConvertAdsrElement(subPatch.ADSR);
                if (adsrElement != null)
                {
                    result.Add(adsrElement);
                }

                XElement vibratoElement = ConvertVibratoElement(subPatch.Vibrato);
                if (vibratoElement != null)
                {
                    result.Add(vibratoElement);
                }
            }

            return result;
        }

        /// <summary>
        /// 将节点列表元素转化为 XML 元素。
        /// </summary>
        private static XElement ConvertNodesElement(List<Idb2.AmplitudeNode> nodes, string name)
        {
            XElement result = null;

            // Callers pass fixed names; an empty name yields null just like a null list.
            if (nodes != null && name != string.Empty)
            {
                result = new XElement(name);
                foreach (Quaneno.Audio.Idb2.AmplitudeNode node in nodes)
                {
                    // Only time and percentage are kept, as Abscissa and Ordinate; unlike
                    // ConvertEnvNodesElement the node Type is not written.
                    XElement nodeElement = new XElement("Node");
                    nodeElement.SetAttributeValue("Abscissa", node.Time);
                    nodeElement.SetAttributeValue("Ordinate", node.Percentage);
                    result.Add(nodeElement);
                }
            }

            return result;
        }

        /// <summary>
        /// 将 ADSR 参数转化为 XML 元素。
        /// </summary>
        private static XElement ConvertAdsrElement(AdsrSynthesize adsrSynthesize)
        {
            XElement result = null;

            if (adsrSynthesize != null)
            {
                result = new XElement("ADSR");

                // All four phase elements are always present; each gets StartIndex and EndIndex
                // only when its section is non-null, so an ADSR with only Attack set has three
                // empty children.
                XElement attackElement = new XElement("Attack");
                if (adsrSynthesize.Attack != null)
                {
                    attackElement.SetAttributeValue("StartIndex", adsrSynthesize.Attack.StartIndex);
                    attackElement.SetAttributeValue("EndIndex", adsrSynthesize.Attack.EndIndex);
                }
                result.Add(attackElement);

                XElement decayElement = new XElement("Decay");
                if (adsrSynthesize.Decay != null)
                {
                    decayElement.SetAttributeValue("StartIndex", adsrSynthesize.Decay.StartIndex);
                    decayElement.SetAttributeValue("EndIndex", adsrSynthesize.Decay.EndIndex);
                }
                result.Add(decayElement);

                XElement sustainElement = new XElement("Sustain");
                if (adsrSynthesize.Sustain != null)
                {
                    sustainElement.SetAttributeValue("StartIndex", adsrSynthesize.Sustain.StartIndex);
                    sustainElement.SetAttributeValue("EndIndex", adsrSynthesize.Sustain.EndIndex);
                }
                result.Add(sustainElement);

                XElement releaseElement = new XElement("Release");
                if (adsrSynthesize.Release != null)
                {
                    releaseElement.SetAttributeValue("StartIndex", adsrSynthesize.Release.StartIndex);
                    releaseElement.SetAttributeValue("EndIndex", adsrSynthesize.Release.EndIndex);
                }
                result.Add(releaseElement);
            }

            return result;
        }

        /// <summary>
        /// 将颤音配置转化为 XML 元素。
        /// </summary>
        private static XElement ConvertVibratoElement(VibratoConfig vibratoConfig)
        {
            XElement result = null;

            if (vibratoConfig != null)
            {
                result = new XElement("Vibrato");
                // A bool value is written as lower-case true or false.
                result.SetAttributeValue("Enable", vibratoConfig.IsEnabled);
                result.SetAttributeValue("Frequency", vibratoConfig.Frequency);
                // The reader takes the depth from the attribute named Range.
                result.SetAttributeValue("Range", vibratoConfig.Depth);
                result.SetAttributeValue("Delay", vibratoConfig.Delay);
            }

            return result;
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Only stores the file and the stream; no XML is built or written until Dispose.
        /// </summary>
        internal Idb3XmlFileWriter(Idb3XmlFile idb3XmlFile, Stream stream)
        {
            Idb3XmlFile = idb3XmlFile;
            _xmlStream = stream;
        }

        #endregion

        /// <summary>
        /// 关闭写入流。
        /// </summary>
        public void Close()
        {
            // Close and Dispose are the same operation, so calling either one writes the document
            // and ends the writer.
            Dispose();
        }

        /// <summary>
        /// 将 Idb3 文件对象写入当前 XML 文件对象中。
        /// </summary>
        public void Dispose()
        {
            if (_dispose)
            {
                return;
            }
            // The flag is set before the null check, so when the file is null the first call
            // throws and every later call returns without writing.
            _dispose = true;
            if (Idb3XmlFile == null)
            {
                throw new Exception("Idb2File is null.");
            }
            // The root element is named Idb2File, even though its content comes from an
            // Idb3XmlFile.
            XElement documentElement = new XElement("Idb2File");

            XElement formatVersionElement = ConvertFormatVersionElement(Idb3XmlFile.FormatVersion);
            if (formatVersionElement != null)
            {
                documentElement.Add(formatVersionElement);
            }

            XElement toolInformationElement = ConvertToolInformationElement(Idb3XmlFile.ToolInformation);
            if (toolInformationElement != null)
            {
                documentElement.Add(toolInformationElement);
            }

            XElement idbTypeagElement = ConvertIdbTypeElement(Idb3XmlFile.Type);
            // ConvertIdbTypeElement never returns null, so this element is always added.
            if (idbTypeagElement != null)
            {
                documentElement.Add(idbTypeagElement);
            }

            XElement idbFileInfoElement = ConvertIdbFileInfoElement(Idb3XmlFile.IdbFileInfo);
            if (idbFileInfoElement != null)
            {
                documentElement.Add(idbFileInfoElement);
            }

            XElement sourceFilesElement = ConvertSourceFilesElement(Idb3XmlFile.SourceFiles);
            if (sourceFilesElement != null)
            {
                documentElement.Add(sourceFilesElement);
            }

            XElement ev1FilesElement = ConvertEv1FilesElement(Idb3XmlFile.Ev1Files);
            if (ev1FilesElement != null)
            {
                documentElement.Add(ev1FilesElement);
            }

            XElement ev2FilesElement = ConvertEv2FilesElement(Idb3XmlFile.Ev2Files);
            if (ev2FilesElement != null)
            {
                documentElement.Add(ev2FilesElement);
            }

            XElement envFilesElement = ConvertEnvFilesElement(Idb3XmlFile.EnvFiles);
            if (envFilesElement != null)
            {
                documentElement.Add(envFilesElement);
            }

            // Instruments come before percussions, and each list gets its own Patches element.
            XElement instrumentsElement = ConvertInstrumentsElement(Idb3XmlFile.Instruments);
            if (instrumentsElement != null)
            {
                documentElement.Add(instrumentsElement);
            }

            XElement permutationsElement = ConvertPercussionsElement(Idb3XmlFile.Percussions);
            if (permutationsElement != null)
            {
                documentElement.Add(permutationsElement);
            }

            XDocument document = new XDocument(documentElement);
            // The whole tree is written in one call at the stream's current position; this writer
            // does not close the stream afterwards.
            document.Save(_xmlStream);
        }
    }
}
