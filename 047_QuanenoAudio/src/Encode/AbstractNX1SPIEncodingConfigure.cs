/*
 * Adds NX1 settings to the SPI encoding configuration base: noise filter EQ, QIO channel use and
 * the global voice encoding configuration bytes. Both constructors let the base constructor run
 * first, store their arguments, fill defaults for the channel list and configuration bytes, and
 * then call Verify. Verify parses the configuration as XML, passing every Config element to the
 * derived SubAnalyzeConfigure, and then checks the channel list; any failure throws from the
 * constructor.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// TargetFileType, RemoveDC, Silence and SubAnalyzeConfigure are supplied by each concrete
    /// subclass.
    /// </summary>
    public abstract class AbstractNX1SPIEncodingConfigure : AbstractSPIEncodingConfigure, INoiseFilterConfigure
    {
        /// <summary>
        /// Gets the target file type
        /// </summary>
        internal abstract TargetFileType TargetFileType { get; }
        /// <summary>
        /// Gets a value indicating whether the noise filter EQ supported during the encoding process
        /// </summary>
        public bool NoiseFilterEq { get; }
        /// <summary>
        /// Gets a value indicating noise filter EQ value 
        /// </summary>
        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }
        /// <summary>
        /// Gets a value indicating whether the input file DC component will be removed before encoding
        /// </summary>
        public abstract bool RemoveDC { get; }
        /// <summary>
        /// Gets a value indicating whether the silence data can be removed during the encoding process
        /// </summary>
        public abstract bool Silence { get; }
        /// <summary>
        /// Gets a value indicating whether the IO channel usd or not
        /// </summary>
        public bool EnableQio { get; }
        /// <summary>
        /// Gets the list of IO channels usd
        /// </summary>
        public List<int> IoUsedChannel { get; protected set; }
        /// <summary>
        /// Indicates whether the data is filled or repeated when the QIO refresh interval is not met
        /// </summary>
        public bool FillChannel { get; }
        /// <summary>
        /// Gets the PCM file sampling rate
        /// </summary>
        public int FrameRate { get; private set; }
        /// <summary>
        /// Provide global voice encoding configure
        /// </summary>
        internal byte[] GlobalVoiceEncodingConfigure { get; }

        /// <summary>
        /// Verify runs at the end, so the derived SubAnalyzeConfigure override executes before the
        /// derived constructor body sets its own values.
        /// </summary>
        protected AbstractNX1SPIEncodingConfigure(string filePath, VoiceEncodingFactor factor, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool enableQio = true, List<int> ioUsedChannel = default, bool fillChannel = false, byte[] globalVoiceEncodingConfigure = null, CancellationToken cancellationToken = default)
            : base(filePath, factor, cancellationToken)
        {
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;
            EnableQio = enableQio;
            FillChannel = fillChannel;
            GlobalVoiceEncodingConfigure = globalVoiceEncodingConfigure ?? VoiceConfigService.GenerateGlobalVoiceEncodingConfigData(new NX1GlobalVoiceEncodingConfigure());
            // A null list becomes the IDs 0 through 31; a supplied list is stored by reference, so
            // later changes made by the caller show through IoUsedChannel after validation.
            if (ioUsedChannel == null)
            {
                SetAllIoUsedChannel();
            }
            else
            {
                IoUsedChannel = ioUsedChannel;
            }
            Verify();
        }
        protected AbstractNX1SPIEncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool enableQio = true, List<int> ioUsedChannel = default, bool fillChannel = false, byte[] globalVoiceEncodingConfigure = null, CancellationToken cancellationToken = default)
            : base(source, factor, cancellationToken)
        {
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;
            EnableQio = enableQio;
            FillChannel = fillChannel;
            GlobalVoiceEncodingConfigure = globalVoiceEncodingConfigure ?? VoiceConfigService.GenerateGlobalVoiceEncodingConfigData(new NX1GlobalVoiceEncodingConfigure());
            if (ioUsedChannel == null)
            {
                SetAllIoUsedChannel();
            }
            else
            {
                IoUsedChannel = ioUsedChannel;
            }
            Verify();
        }

        /// <summary>
        /// Checks the configuration bytes before the channel list. Unlike the QIO check in
        /// AbstractNX1EncodingConfigure, the channel list is validated even when EnableQio is
        /// false. It must be non-null and hold at most 32 IDs, each between 0 and MaxFileQioCount -
        /// 1; duplicates are not rejected.
        /// </summary>
        private void Verify()
        {
            if (GlobalVoiceEncodingConfigure == null || GlobalVoiceEncodingConfigure.Length == 0
                || !AnalyzeConfigure())
            {
                throw new ArgumentException("set global voice encoding configure not support this function.", nameof(GlobalVoiceEncodingConfigure));
            }

            // IoUsedChannel
            if (IoUsedChannel == null || (IoUsedChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) || IoUsedChannel.Count > 32))
            {
                throw new Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");
            }
        }

        /// <summary>
        /// Builds the default list [0, 1, ..., 31], exactly the 32 entries that Verify allows at
        /// most.
        /// </summary>
        private void SetAllIoUsedChannel()
        {
            IoUsedChannel = new List<int>();
            for (int i = 0; i < 32; i++)
            {
                IoUsedChannel.Add(i);
            }
        }

        /// <summary>
        /// The first OPTION whose name matches wins, and an OPTION missing its name or value
        /// attribute ends the search with false and a null value.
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
        /// Requires a VoiceEncodingConfig root with integer major_version, minor_version and
        /// reader_version attributes, then passes each Config element to SubAnalyzeConfigure and
        /// stops at the first false. Zero Config elements pass, and malformed XML throws from
        /// XDocument.Load.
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
                    if (!SubAnalyzeConfigure(element))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Derived classes return false to reject a Config element; overrides that read nothing
        /// simply return true.
        /// </summary>
        internal abstract bool SubAnalyzeConfigure(XElement element);
    }
}
