/*
 * Represents a .nyw audio source as samples, a format, cue points and a NywFileInfo whose Sections
 * and SegmentInfo describe how the audio is laid out. Split walks SegmentInfo, where each entry
 * indexes Sections, and turns every entry into a SplitSection. Voice sections become WavFile
 * objects cut out of the samples, and mute sections get a length in microseconds rounded to
 * 4096-microsecond steps by GetMuteTime. A section index seen before reuses the first result. The
 * result is cached in SplitSection, which ReportHtm fills by calling Split when it is still null
 * and then renders as XML through an XSLT resource into an HTML file.
 */
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Version = Quaneno.Core.Version;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// RealVoiceShape audio file (.nyw).
    /// </summary>
    public class NywFile : AbstractRawAudioSource
    {

        /// <summary>
        /// File information
        /// </summary>
        public NywFileInfo FileInfo { get; internal set; } = new NywFileInfo();

        /// <summary>
        /// FileInfo starts as an empty NywFileInfo, whose empty Sections and SegmentInfo send a
        /// later Split down the single-section path.
        /// </summary>
        public NywFile ( ) {

        }

        /// <summary>
        /// Keeps the passed arrays and info object themselves rather than copies.
        /// </summary>
        public NywFile ( AudioSourceFormat format, Int16[] sampleDatas, NywFileInfo fileInfo, WaveCuePoint[] cuePoints ) {
            this.Format = format;
            this.SampleDatas = sampleDatas;
            this.FileInfo = fileInfo;
            this.CuePoints = cuePoints;
        }

        /// <summary>
        /// Takes the reader's parsed state, including the path that Split uses to name the output
        /// wave files.
        /// </summary>
        internal NywFile ( NywFileReader reader ) {
            this.FileInfo = reader.FileInfo;
            this.FilePath = reader.FilePath;
            this.CuePoints = reader.CuePoints;
            this.SampleDatas = reader.SampleDatas;
            this.Format = reader.Format;
        }

        internal NywFile ( NywFilePastReader reader ) {
            this.FileInfo = reader.FileInfo;
            this.FilePath = reader.FilePath;
            this.CuePoints = reader.CuePoints;
            this.SampleDatas = reader.SampleDatas;
            this.Format = reader.Format;
        }

        /// <summary>
        /// Array of the sections of the NYW file.
        /// </summary>
        public Section[] Sections { get => this.FileInfo.Sections; }

        /// <summary>
        /// SegmentInfo of the NYW file.
        /// </summary>
        public Int32[] SegmentInfo { get => this.FileInfo.SegmentInfo; }

        public override FileType FileType => FileType.Nyw;

        /// <summary>
        /// Splits the NYW file into separate sections.
        /// </summary>
        /// <returns>An array of SplitSection objects representing the split sections of the NYW file.</returns>
        public SplitSection[] Split ( ) {
            // Check if the split section can be performed by dividing the Voice and Mute sections of the NYW file in more detail.

            if ( this.SegmentInfo == null
                || this.SegmentInfo.Length < 2
                || this.Sections == null
                || this.Sections.Length < 2
                ) {
                // With fewer than two segment entries or sections there is nothing to split, so
                // the whole file becomes one voice section. Its samples are copied with ToArray,
                // and the wave path sits beside the source with the Wav extension, the relative
                // path being just the file name.
                this.SplitSection = new[] {
                new SplitSection(
                            SectionType.Voice,
                            this.Format.SampleCount,
                            new WavFile{
                                Format = this.Format,
                                FilePath = Path.ChangeExtension( this.FilePath, EnumEx.GetFileTypeExtension( FileType.Wav )),
                                RelativeFilePath = Path.GetFileName(Path.ChangeExtension( this.FilePath, EnumEx.GetFileTypeExtension( FileType.Wav ))),
                                SampleDatas = this.SampleDatas.ToArray()})
                };

                return SplitSection;
            }

            // The mute rounding carry restarts on each split, so repeated calls give the same mute
            // times. It then builds up across the mute sections in segment order.
            this._trimCount = 0;
            var sectionList = new List<SplitSection>();

            // Tables to store the extracted sections.
            var dict = new Dictionary<Int32, SplitSection>();
            // Each SegmentInfo entry yields exactly one SplitSection, in order. The entry's value
            // picks the section, and dict remembers the result built for each section index.
            for ( Int32 i = 0; i < this.SegmentInfo.Length; i++ ) {
                // Calculate Section index.
                var sectionInfoIndex = this.SegmentInfo[ i ];
                var section = this.Sections[ sectionInfoIndex ];

                SplitSection newSection;
                // A repeated index gets a new SplitSection with the same type, length, mute time
                // and the same WavFile object, so GetMuteTime is not called again and the carry
                // only counts first occurrences. For example, SegmentInfo {0, 1, 0} builds section
                // 0 once and reuses it for the third entry.
                if ( dict.ContainsKey( sectionInfoIndex ) ) {
                    // Reuse the previous section.
                    var prev = dict[ sectionInfoIndex ];
                    newSection = new SplitSection( prev.Type, prev.SampleCount, prev.WavFile, prev.Mute );
                } else {
                    // A voice section's format equals the file's except that its sample count is
                    // the section length. The file is named after SectionName inside a folder
                    // beside the source, named after the source file plus _Subwave.
                    if ( section.SectionType == SectionType.Voice ) {
                        var fileInfo = new WavFile {
                            Format = new AudioSourceFormat( this.Format.EncodingFormat, this.Format.SamplesPerSecond, this.Format.BitsPerSample, this.Format.ChannelCount, this.Format.AverageBytesPerSecond, this.Format.BlockAlign, section.Length ),
                            FilePath = Path.Combine( Path.GetDirectoryName( this.FilePath ), Path.GetFileNameWithoutExtension( this.FilePath ) + "_Subwave", section.SectionName + ".wav" ),
                            RelativeFilePath = Path.Combine( Path.GetFileNameWithoutExtension( this.FilePath ) + "_Subwave", section.SectionName + ".wav" )
                        };

                        var sampleDatas = this.SampleDatas.ToList();
                        // GetRange copies Length samples starting at SampleOffset and throws if
                        // that range runs past the end. For example, offset 1000 and length 500
                        // copy samples 1000 to 1499.
                        fileInfo.SampleDatas = sampleDatas.GetRange( section.SampleOffset, section.Length ).ToArray();
                        newSection = new SplitSection( SectionType.Voice, section.Length, fileInfo );
                    } else {
                        // Mute sections carry no samples and no path. Their sample length stays on
                        // the SplitSection, and their duration in microseconds comes from
                        // GetMuteTime.
                        var fileInfo = new WavFile {
                            Format = new AudioSourceFormat( this.Format.EncodingFormat, this.Format.SamplesPerSecond, this.Format.BitsPerSample, this.Format.ChannelCount, this.Format.AverageBytesPerSecond, this.Format.BlockAlign, 0 ),
                            FilePath = string.Empty,
                            RelativeFilePath = string.Empty,
                            SampleDatas = new Int16[ 0 ]
                        };

                        newSection = new SplitSection( SectionType.Mute, section.Length, fileInfo )
                        {
                            Mute = this.GetMuteTime( section.Length )
                        };
                    }
                }

                //The fields for the replaced file are entered.
                if ( i != sectionInfoIndex )
                {
                    // A position whose entry points at another section means the section at this
                    // position was replaced, so ReplacePath describes Sections[i]. A voice section
                    // is named by its wave name made absolute against the current directory, and a
                    // mute section by its duration text.
                    var replacedSection = this.Sections[ i ];
                    if ( replacedSection.SectionType == SectionType.Voice ) {
                        newSection.ReplacePath = Path.GetFullPath( replacedSection.SectionName + ".wav" );
                    } else {
                        // The 1000000L forces Int64 arithmetic, so the product cannot overflow
                        // Int32 before the division by the sample rate, which truncates.
                        var muteTime = replacedSection.Length * 1000000L / this.Format.SamplesPerSecond;
                        // The mute time is in microseconds. Adding 0.5 rounds it to whole
                        // milliseconds, for example 1,002,496 becomes "Mute (1002ms)". The length
                        // used comes from the replaced section, not the referenced one.
                        newSection.ReplacePath = string.Format( "Mute ({0}ms)", (Int32)( muteTime / 1000.0 + 0.5 ) );
                    }
                }

                sectionList.Add( newSection );
                dict[ sectionInfoIndex ] = newSection;
            }

            // The cached array and the returned array are two separate copies of the list, so
            // changing the returned one leaves SplitSection as it is.
            this.SplitSection = sectionList.ToArray();
            return sectionList.ToArray();
        }

        public SplitSection[] SplitSection { get; private set; }

        /// <summary>
        /// Generates an HTML report about the NYW file and saves it to the specified file path.
        /// </summary>
        /// <param name="htmlFilePath">The path to save the HTML report file.</param>
        /// <param name="extension">The file extension to show for the file names in the report. Empty keeps the original extensions.</param>
        /// <param name="ToolVersion">The version of the tool used to generate the report.</param>
        public void ReportHtm ( String htmlFilePath, String extension = "", String ToolVersion = "" ) {
            // An existing split result is used as is and is not recomputed.
            if ( this.SplitSection == null ) {
                this.SplitSection = this.Split();
            }

            var xslStr = Properties.Resources.QSoundReport;
            var ms = new MemoryStream( new Utf8StringWriter().Encoding.GetBytes( xslStr ) );
            var xt = new XslCompiledTransform();
            // The stylesheet text is encoded to UTF-8 bytes so XmlReader can load it from a
            // stream. DtdProcessing.Parse lets a DTD in the stylesheet load instead of being
            // rejected.
            var xset = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Parse };
            xt.Load( XmlReader.Create( ms, xset ) ); //msからロードしたxslをXmlTransformに読み込む
            var xwset = new XmlWriterSettings { OmitXmlDeclaration = true };
            // The output file is opened here without an XML declaration, but it gets content only
            // when Transform runs at the end, and Close then flushes it.
            var xw = XmlWriter.Create( htmlFilePath, xwset );

            var xml = new XmlDocument();

            // The document has a project root holding an info element of name/text items and a
            // voice_sequence element with one table: a title, a header and one row per split
            // section. The stylesheet turns this shape into HTML.
            var root = xml.CreateElement( "project" );
            xml.AppendChild( root );

            #region ``Project`` section

            var infoSection = xml.CreateElement( "info" );
            root.AppendChild( infoSection );

            // The sample rate is shown in kilohertz with two decimals, so 44100 becomes 44.10 KHz.
            // The date uses the current culture's default format.
            var infos = new Dictionary<string, string> {
                    {@"Tool Version",ToolVersion},
                    {@"Date", $"{DateTime.Now}"},
                    {@"File Name", Path.GetFileName(this.FilePath)},
                    {@"Sample Rate", $"{this.Format.SamplesPerSecond / 1000.0:0.00} KHz"}
                };

            var i = 1;
            foreach ( var item in infos ) {
                // Info names are numbered from 1, for example "(1). Tool Version:".
                infoSection.AppendChild( this.CreateInformationItem( xml, $"({i}). {item.Key}:", item.Value ) );
                i++;
            }

            var headers = new[] { @"No.", @"Type", @"File Name", @"Replace File" };
            var voiceSequenceSection = xml.CreateElement( "voice_sequence" );
            root.AppendChild( voiceSequenceSection );

            var voiceTable = xml.CreateElement( "table" );
            voiceSequenceSection.AppendChild( voiceTable );
            var voiceTableTitle = xml.CreateElement( "title" );
            voiceTableTitle.InnerText = @"*Voice Sequence";
            voiceTable.AppendChild( voiceTableTitle );

            var voiceTableHeader = xml.CreateElement( "header" );
            voiceTable.AppendChild( voiceTableHeader );
            foreach ( var header in headers ) {
                voiceTableHeader.AppendChild( this.CreateHeaderItem( xml, header ) );
            }

            i = 1;
            foreach ( var section in this.SplitSection ) {
                voiceTable.AppendChild( this.CreateRow( xml, i, section, extension ) );
                i++;
            }
            #endregion
            xt.Transform( xml, xw );
            xw.Close();
        }

        /// <summary>
        /// Utf string
        /// </summary>
        private class Utf8StringWriter : System.IO.StringWriter
        {
            public override Encoding Encoding { get { return Encoding.UTF8; } }
        }

        /// <summary>
        /// Creates an XML element representing an information item with the specified name and text value.
        /// </summary>
        /// <param name="xml">The XmlDocument instance used to create the element.</param>
        /// <param name="name">The name of the information item.</param>
        /// <param name="text">The text value of the information item.</param>
        /// <returns>An XmlElement representing the information item.</returns>
        private XmlElement CreateInformationItem ( XmlDocument xml, String name, String text ) {
            var item = xml.CreateElement( "item" );

            var att = xml.CreateAttribute( "name" );
            att.Value = name;
            item.Attributes.Append( att );

            att = xml.CreateAttribute( "text" );
            att.Value = text;
            item.Attributes.Append( att );

            return item;

        }

        private XmlElement CreateHeaderItem ( XmlDocument xml, String text ) {
            var item = xml.CreateElement( "item" );
            item.InnerText = text;

            return item;
        }

        private XmlElement CreateRowItem ( XmlDocument xml, String text ) {
            var item = xml.CreateElement( "item" );
            var att = xml.CreateAttribute( "text" );
            att.Value = text;
            item.Attributes.Append( att );

            return item;
        }

        /// <summary>
        /// Builds a row of four cells: the index padded to three digits, the type's description,
        /// the file name or mute length, and the replacement name. Voice duration is rounded up
        /// from the samples, so 22050 samples at 44100 Hz give 500 ms. Mute length is rounded up
        /// from the microsecond Mute value, so 999,424 gives 1,000 ms.
        /// </summary>
        private XmlElement CreateRow ( XmlDocument xml, Int32 index, SplitSection section, String extension ) {
            var durationMilliseconds = (Int32)Math.Ceiling( section.WavFile.SampleDatas.Length * 1000.0 / this.Format.SamplesPerSecond );
            var muteMilliseconds = (Int32)Math.Ceiling( section.Mute / 1000.0 );

            var row = xml.CreateElement( "row" );

            row.AppendChild( this.CreateRowItem( xml, $"{index:000}" ) );
            row.AppendChild( this.CreateRowItem( xml, EnumEx.GetDescription( section.Type ) ) );

            if ( section.Type == SectionType.Voice ) {
                var name = Path.GetFileName( section.FilePath );
                if ( !string.IsNullOrEmpty( extension ) ) {
                    name = Path.ChangeExtension( name, extension );
                }

                row.AppendChild( this.CreateRowItem( xml, $"{name} ({durationMilliseconds:N0} ms)" ) );
            } else {
                row.AppendChild( this.CreateRowItem( xml, $"{muteMilliseconds:N0} ms" ) );
            }

            // Only the file name part of ReplacePath is shown. A non-empty extension replaces the
            // extension here as it does for the voice name.
            var path = Path.GetFileName( section.ReplacePath );
            if ( !string.IsNullOrEmpty( extension ) ) {
                path = Path.ChangeExtension( path, extension );
            }
            row.AppendChild( this.CreateRowItem( xml, path ) );
            return row;
        }

        /// <summary>
        /// Obtain the time base.
        /// </summary>
        protected Int32 TimeBase => 4096;

        /// <summary>
        /// Returns microseconds as a whole number of TimeBase (4096) units. The fraction below one
        /// unit goes into _trimCount, and once the carry reaches a full unit, that unit is added
        /// and only the remainder is kept. For example, at 44100 Hz, 44100 samples are 1,000,000
        /// µs, which is 244 units (999,424 µs) with 576 µs carried. On the eighth such call the
        /// carry reaches 4,608, so that call returns 245 units and keeps 512.
        /// </summary>
        private long GetMuteTime ( Int32 sampleCount ) {
            var baseTime = sampleCount * 1000000L / this.Format.SamplesPerSecond / this.TimeBase;
            this._trimCount += sampleCount * 1000000.0 / this.Format.SamplesPerSecond % this.TimeBase;
            var trimTime = (Int32)Math.Floor( this._trimCount / this.TimeBase );

            if ( trimTime <= 0 ) {
                return baseTime * this.TimeBase;
            } else {
                baseTime += trimTime;
                this._trimCount %= this.TimeBase;
                return baseTime * this.TimeBase;
            }
        }

        /// <summary>
        /// Implement trimming.
        /// </summary>
        private double _trimCount;

        /// <summary>
        /// Sections and SegmentInfo read through FileInfo, so they cannot be used after this.
        /// </summary>
        protected override void Dispose ( AbstractRawAudioSource audioSource ) {
            this.FileInfo = null;
            this.SplitSection = null;
        }
    }
}
