using System;
using System.Xml;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.SpiEncoder.Core.Factory;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Project reader for the VALRATRA chip family.
    /// </summary>
    internal class VALRATRA_SpiEncoderProjectReader : Abstract_SpiEncoderProjectReader
    {
        /// <summary>
        /// VALRATRA voice nodes need only playspeed and factor; an empty value returns false.
        /// </summary>
        protected override bool ModifyVoiceSectionOption(XmlElement xmlNode)
        {
            if (string.IsNullOrEmpty(xmlNode.SelectNodes("@playspeed")?[0]?.Value))
                return false;
            if (string.IsNullOrEmpty(xmlNode.SelectNodes("@factor")?[0]?.Value))
                return false;
            return true;
        }
        protected override void VerifyVoiceFileSupport(string pathName)
        {
            try
            {
                IFileConfig fileConfig;
                System.Tuple<ResourceInformation<IRawAudioSource>, ResourceInformation<IRawAudioSource>> searchResult = EncodeFactory.AudioSourceRecord.Search(pathName);
                if (searchResult.Item2 != null)
                {
                    // Unlike NX1, the VALRATRA config takes the source alone, with no extra flag.
                    fileConfig = new NY7FileConfig(searchResult.Item2.Source);
                }
                else
                {
                    IAudioFileResult audioFileResult = AudioManager.Read(pathName, new AudioReadConfigure(null, System.Threading.CancellationToken.None));
                    if (audioFileResult.AudioSource is IRawAudioSource)
                    {
                        fileConfig = new NY7FileConfig(audioFileResult.AudioSource as IRawAudioSource);
                        EncodeFactory.AudioSourceRecord.Add(searchResult.Item1, audioFileResult.AudioSource as IRawAudioSource);
                    }
                    else
                    {
                        fileConfig = new NY7FileConfig(pathName, true);
                    }
                }
                VoiceEncodeManager.IsFileSupport(fileConfig);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// These sections are always reported as modified for VALRATRA, so they are always written.
        /// </summary>
        protected override bool ModifyActionSection => true;

        protected override bool ModifyResourceSection => true;

        protected override bool ModifyCyberonVoiceRecognitionSection => true;

        /// <summary>
        /// Always reports success without clearing anything.
        /// </summary>
        internal override bool ClearCyberonVoiceRecognitionSection(string projectFilePath) => true;
    }
}
