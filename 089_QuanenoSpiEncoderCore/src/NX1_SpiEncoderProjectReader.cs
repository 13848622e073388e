/*
 * Chip-specific checks that the NX1 project reader runs on a loaded project. They decide which
 * voice-node attributes must be present and whether voice, action and speech-recognition files are
 * supported. They also resolve and annotate the tone file path in the Information group. Decoded
 * audio and recognition data are looked up in, and added to, shared EncodeFactory caches, so a
 * file already cached is not read again. Failures are rethrown as plain exceptions carrying only
 * the original message.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Xml;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core.Options;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Tools;
using Quaneno.Windows;

namespace Quaneno.SpiEncoder.Core
{
    internal class NX1_SpiEncoderProjectReader : Abstract_SpiEncoderProjectReader
    {
        /// <summary>
        /// An NX1 voice node needs non-empty algorithm, factor, noiseFilter and optimizer
        /// attributes.
        /// </summary>
        protected override bool ModifyVoiceSectionOption(XmlElement xmlNode)
        {
            // An absent or empty attribute returns false.
            if (string.IsNullOrEmpty(xmlNode.SelectNodes("@algorithm")?[0]?.Value))
                return false;
            if (string.IsNullOrEmpty(xmlNode.SelectNodes("@factor")?[0]?.Value))
                return false;
            if (string.IsNullOrEmpty(xmlNode.SelectNodes("@noiseFilter")?[0]?.Value))
                return false;
            if (string.IsNullOrEmpty(xmlNode.SelectNodes("@optimizer")?[0]?.Value))
                return false;

            return true;
        }

        protected override void VerifyVoiceFileSupport(string pathName)
        {
            try
            {
                IFileConfig fileConfig;
                // Item2 is a cached source for this path, if any; Item1 is the key under which a
                // newly read source is stored.
                System.Tuple<ResourceInformation<IRawAudioSource>, ResourceInformation<IRawAudioSource>> searchResult = EncodeFactory.AudioSourceRecord.Search(pathName);
                if (searchResult.Item2 != null)
                {
                    fileConfig = new NX1FileConfig(searchResult.Item2.Source, true);
                }
                else
                {
                    // On a cache miss the file is decoded. Raw audio is cached for later checks,
                    // while any other result falls back to a config built from the path.
                    IAudioFileResult audioFileResult = AudioManager.Read(pathName, new AudioReadConfigure(null, System.Threading.CancellationToken.None));
                    if (audioFileResult.AudioSource is IRawAudioSource)
                    {
                        fileConfig = new NX1FileConfig(audioFileResult.AudioSource as IRawAudioSource, true);
                        EncodeFactory.AudioSourceRecord.Add(searchResult.Item1, audioFileResult.AudioSource as IRawAudioSource);
                    }
                    else
                    {
                        fileConfig = new NX1FileConfig(pathName, true, true);
                    }
                }
                VoiceEncodeManager.IsFileSupport(fileConfig);
            }
            catch (System.Exception e)
            {
                // The rewrap keeps only the message, so the original exception type and stack
                // trace do not reach the caller.
                throw new System.Exception(e.Message);
            }
        }
        
       

        /// <summary>
        /// Returns false only when the ToneFile or ToneFileAgeStamp entry fails the base checks;
        /// after that it always returns true and records tone problems as attributes instead.
        /// </summary>
        protected override bool VerifyInformation 
        { 
            get
            {
                if (!EmptyVerifyNode("Information", "ToneFile"))
                    return false;
                if (!VerifyNode("Information", "ToneFileAgeStamp"))
                    return false;

                string projectDir = GetValue("Information", "ProjectDir");
                string tonePath = GetValue("Information", "ToneFile");
                var backpath = tonePath;

                bool toneError = false;
                bool toneFlen = false;
 
                if (!string.IsNullOrEmpty(tonePath) )
                {
                    if (!string.IsNullOrEmpty(projectDir))
                    {
                        // The stored tone path is rebased, through ProjectFactory, from the stored
                        // ProjectDir onto the location of the loaded XML given by its BaseURI.
                        string tempPath = ProjectFactory.GetRelativePath(projectDir, tonePath);
                        tonePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(XmlDoc.BaseURI).LocalPath, tempPath);
                        if (!File.Exists(tonePath))
                        {
                            // Fallback is a file with the same name under FileFullPath;
                            // pathRelatively becomes True only when one of the two candidates
                            // exists, and stays False when ProjectDir is empty.
                            if (File.Exists(Path.Combine(FileFullPath, Path.GetFileName(tonePath))))
                            {
                                tonePath = Path.Combine(FileFullPath, Path.GetFileName(tonePath)) ;
                                toneFlen = true;
                            }
                                
                        }
                        else
                        {
                            toneFlen = true;
                        }
                    }
                    
                    try
                    {
                        // A failed NX1 support check marks the tone path as erroneous, but loading
                        // continues.
                        EncodeFactory.IsSupportToneFile(tonePath, ChipSeries.NX1);
                    }
                    catch
                    {
                        tonePath = (string.IsNullOrEmpty(tonePath)) ? string.Empty : tonePath;
                        toneError = true;
                    }
                    finally
                    {
                        // Runs whether or not the check failed: the resolved path replaces the
                        // text attribute, and pathError, pathRelatively and songFileBackground
                        // (the path as stored) are added.
                        XmlElement elementTone = GetXmlElement(XmlDoc.DocumentElement, "Information", "ToneFile");
                        var element = elementTone.SelectNodes("@text");
                        if (element != null)
                            element[0].Value = tonePath;
                        elementTone.SetAttribute("pathError", Convert.ToString(toneError));
                        elementTone.SetAttribute("pathRelatively", Convert.ToString(toneFlen));
                        elementTone.SetAttribute("songFileBackground", Convert.ToString(backpath));
                    }
                }

                return true;
            }
        }

        protected override void VerifyActionFileSupport(string filePath)
        {
            try
            {
                // Action files are not cached; any exception from the support check is rewrapped
                // with its message only.
                EncodeFactory.IsSupportActionFile(filePath);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
        protected override void VerifyCyberonVoiceRecognitionFileSupport(string filePath)
        {

            try
            {
                var pack = EncodeFactory.CyberonVoiceRecognitionSourceRecord.Search(filePath, SwitchType.Off);
                // A cached recognition source is reused; otherwise the file is checked with
                // SwitchType.Off and the result is cached under Item1.
                var cvr = (pack.Item2 != null) ? pack.Item2.Source : EncodeFactory.IsSupportCvrFile(filePath, SwitchType.Off);
                if(pack.Item2 == null)
                    EncodeFactory.CyberonVoiceRecognitionSourceRecord.Add(pack.Item1, cvr);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
    }
}
