/*
 * Holds and validates the settings shared by the NX1 encoding configurations that write through an
 * output stream provider. Each constructor stores its arguments and fills in defaults for the QIO
 * settings, the output stream provider and the global configuration bytes. It then connects a
 * progress relay to the ProgressChange event and calls Verify. Verify checks the QIO channel lists
 * and parses the global configuration as XML, handing every Config element to the derived class's
 * SubAnalyzeConfigure; any failure throws from the constructor.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    public abstract class AbstractNX1EncodingConfigure : IEncodingConfigure, IAudioSourceConfigure, INoiseFilterConfigure
    {
        /// <summary>
        /// Relays progress reports to ProgressChange subscribers with this instance as sender; it
        /// is created in the constructor before Verify runs.
        /// </summary>
        internal RelayProgressHandler TotalProgress { get; }

        /// <summary>
        /// Gets the target file type
        /// </summary>
        internal abstract TargetFileType TargetFileType { get; }
        /// <summary>
        /// Gets the voice encoding factor
        /// </summary>
        public VoiceEncodingFactor Factor { get; }
        /// <summary>
        /// Gets the input file path
        /// </summary>
        public string FilePath { get; }
        /// <summary>
        /// Gets a value indicating whether the IC will be split when converting
        /// </summary>
        public bool Split { get; }
        /// <summary>
        /// Gets a value indicating whether the input file DC component will be removed before encoding
        /// </summary>
        public abstract bool RemoveDC { get; }
        /// <summary>
        /// Gets a value indicating whether the silence data can be removed during the encoding process
        /// </summary>
        public abstract bool Silence { get; }
        /// <summary>
        /// Gets a value indicating whether the noise filter EQ supported during the encoding process
        /// </summary>
        public bool NoiseFilterEq { get; }
        /// <summary>
        /// Gets a value indicating noise filter EQ value 
        /// </summary>
        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }
        /// <summary>
        /// Gets a value indicating whether the output file has the standard header
        /// </summary>
        public bool HasHeader { get; }
        /// <summary>
        /// Gets the output file stream provider
        /// </summary>
        public IOutputStreamProvider OutputStreamProvider { get; }
        /// <summary>
        /// Provide global voice encoding configure
        /// </summary>
        internal byte[] GlobalVoiceEncodingConfigure { get; }
        /// <summary>
        /// Custom configuration of the QIO
        /// </summary>
        public QioConfigure SoftwareQioConfigure { get; }
        /// <summary>
        /// Gets a value indicating whether a raw audio source is used
        /// </summary>
        public bool IsRawAudioSource { get { return RawAudioSource != null; } }
        /// <summary>
        /// Gets the raw audio source
        /// </summary>
        public IRawAudioSource RawAudioSource { get; }

        /// <summary>
        /// Progress changed event
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;
        /// <summary>
        /// Linked to the constructor's token: cancelling the caller's token also cancels Token,
        /// while Cancel affects only this source and leaves the caller's token untouched.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken Token { get { return CancellationTokenSource.Token; } }


        public void Cancel()
        {
            CancellationTokenSource.Cancel();
        }


        /// <summary>
        /// Verify runs last, so an invalid argument or global configuration throws and no instance
        /// is returned. Because Verify calls the abstract SubAnalyzeConfigure, the derived override
        /// runs before the derived constructor body, so it must not rely on values that body sets.
        /// </summary>
        protected AbstractNX1EncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool hasHeader = true, byte[] globalVoiceEncodingConfigure = null, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default)
        {
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // A null QIO argument becomes new QioConfigure(true), which is enabled and so is
            // validated and completed by VerifyQIOConfigure; otherwise the object returned by
            // Clone is the one Verify may change.
            SoftwareQioConfigure = softwareQioConfigure?.Clone() as QioConfigure ?? new QioConfigure(true);
            FilePath = filePath;
            Factor = factor;
            Split = split;
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;
            HasHeader = hasHeader;
            OutputStreamProvider = outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath);
            // When no bytes are supplied, the configuration is generated from a default
            // NX1GlobalVoiceEncodingConfigure, and the result must still pass AnalyzeConfigure.
            GlobalVoiceEncodingConfigure = globalVoiceEncodingConfigure ?? VoiceConfigService.GenerateGlobalVoiceEncodingConfigData(new NX1GlobalVoiceEncodingConfigure());
            TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                // Call event handlers
                ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });
            Verify();
        }
        protected AbstractNX1EncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool hasHeader = true, byte[] globalVoiceEncodingConfigure = null, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default)
            : this(source.FilePath, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, globalVoiceEncodingConfigure, softwareQioConfigure, outputStreamProvider, cancellationToken)
        {
            // Assigned only after the chained constructor, including Verify, has finished, so
            // IsRawAudioSource is still false while Verify and SubAnalyzeConfigure run.
            RawAudioSource = source;
        }
        /// <summary>
        /// Checks QIO first, then rejects null, empty or unparseable global configuration bytes
        /// with an ArgumentException.
        /// </summary>
        private void Verify()
        {
            VerifyQIOConfigure(SoftwareQioConfigure);
            if (GlobalVoiceEncodingConfigure == null || GlobalVoiceEncodingConfigure.Length == 0 
                || !AnalyzeConfigure())
            {
                throw new ArgumentException("set global voice encoding configure not support this function.", nameof(GlobalVoiceEncodingConfigure));
            }
        }
        /// <summary>
        /// A disabled configuration is accepted unchecked. For an enabled one, each channel list is
        /// filled in when null and then must hold at most 32 IDs, each from 0 to MaxFileQioCount -
        /// 1; otherwise a plain Exception is thrown. Duplicate IDs are not rejected, so a list such
        /// as [3, 3] passes.
        /// </summary>
        private void VerifyQIOConfigure(QioConfigure qioConfigure)
        {
            if (!qioConfigure.Enable) return;

            // IoUsedChannel
            if (qioConfigure.IoUsedChannel == null)
            {
                // Whatever this fill produces is checked by the same rule below and throws if it
                // breaks it.
                qioConfigure.SetAllIoUsedChannel(32);
            }
            if (qioConfigure.IoUsedChannel == null || (qioConfigure.IoUsedChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) || qioConfigure.IoUsedChannel.Count > 32))
            {
                throw new Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");
            }

            // IoMaskChannel
            if (qioConfigure.IoMaskChannel == null)
            {
                qioConfigure.SetIoMaskChannel();
            }
            if (qioConfigure.IoMaskChannel == null || (qioConfigure.IoMaskChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) || qioConfigure.IoMaskChannel.Count > 32))
            {
                throw new Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");
            }

        }

        /// <summary>
        /// Scans the OPTION children in document order and returns the value of the first one whose
        /// name attribute equals name; for &lt;OPTION name="ADPCMSilence" value="true"/&gt; and
        /// name ADPCMSilence, value becomes "true". An OPTION lacking either attribute ends the
        /// search with false, even when a later OPTION would match, and value stays null on every
        /// false result.
        /// </summary>
        internal bool TryParse(XElement element, string name, out string value)
        {
            value = null;
            IEnumerable<Tuple<XAttribute, XAttribute>> t2 = from subElement in element.Elements("OPTION") select Tuple.Create(subElement.Attribute("name"), subElement.Attribute("value"));
            foreach (Tuple<XAttribute, XAttribute> item in t2)
            {
                if (item.Item1 == null || item.Item2 == null)
                {
                    return false;
                }
                if (item.Item1.Value == name)
                {
                    value = item.Item2.Value;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Accepts only a VoiceEncodingConfig root whose major_version, minor_version and
        /// reader_version attributes all parse as int; their values are not otherwise compared. A
        /// document with no Config elements passes, and malformed XML makes XDocument.Load throw
        /// rather than return false.
        /// </summary>
        private bool AnalyzeConfigure()
        {
            using (MemoryStream stream = new MemoryStream(GlobalVoiceEncodingConfigure))
            {
                XElement rootElement = XDocument.Load(stream).Element("VoiceEncodingConfig");
                if (rootElement == null)
                {
                    return false;
                }
                XAttribute majorAttribute = rootElement.Attribute("major_version");
                XAttribute minorAttribute = rootElement.Attribute("minor_version");
                XAttribute readerAttribute = rootElement.Attribute("reader_version");
                if (majorAttribute == null || minorAttribute == null || readerAttribute == null || !int.TryParse(majorAttribute.Value, out var _) || !int.TryParse(minorAttribute.Value, out var _) || !int.TryParse(readerAttribute.Value, out var _))
                {
                    return false;
                }
                foreach (XElement element in rootElement.Elements("Config"))
                {
                    XAttribute chip_family_attr = element.Attribute("chip_family");
                    if (chip_family_attr == null || (!Enum.TryParse<ChipFamily>(chip_family_attr.Value, out var _) && 160 == 0))
                    {
                        return false;
                    }
                    // Each Config element is handed to the derived class, which may read its
                    // OPTION values through TryParse and store them; the first false rejects the
                    // whole configuration.
                    if (!SubAnalyzeConfigure(element))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Called once per Config element during construction; returning false rejects the
        /// configuration.
        /// </summary>
        internal abstract bool SubAnalyzeConfigure(XElement element);
    }
}
