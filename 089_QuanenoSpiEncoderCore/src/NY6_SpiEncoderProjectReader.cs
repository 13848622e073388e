/*
 * NY6 variant of the project reader checks. Voice nodes need only factor and noiseFilter, and
 * voice files are validated through an NY6 file config using the shared audio cache. The tone file
 * entry is resolved and annotated as in the NX1 reader. A failed tone entry check does not fail
 * verification here. The resource and speech-recognition sections are always flagged for writing.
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

namespace Quaneno.SpiEncoder.Core
{
    internal class NY6_SpiEncoderProjectReader : Abstract_SpiEncoderProjectReader
    {
        /// <summary>
        /// Returns false when factor or noiseFilter is absent or empty.
        /// </summary>
        protected override bool ModifyVoiceSectionOption(XmlElement xmlNode)
        {
            if (string.IsNullOrEmpty(xmlNode.SelectNodes("@factor")?[0]?.Value))
                return false;
            if (string.IsNullOrEmpty(xmlNode.SelectNodes("@noiseFilter")?[0]?.Value))
                return false;
            return true;
        }


        #region 晶片驗證

        protected override void VerifyVoiceFileSupport(string pathName)
        {
            try
            {
                IFileConfig fileConfig;
                // A cached source for this path is reused; a newly decoded raw source is added
                // under Item1, so later checks skip the read.
                System.Tuple<ResourceInformation<IRawAudioSource>, ResourceInformation<IRawAudioSource>> searchResult = EncodeFactory.AudioSourceRecord.Search(pathName);
                if (searchResult.Item2 != null)
                {
                    fileConfig = new NY6FileConfig(searchResult.Item2.Source);
                }
                else
                {
                    IAudioFileResult audioFileResult = AudioManager.Read(pathName, new AudioReadConfigure(null, System.Threading.CancellationToken.None));
                    if (audioFileResult.AudioSource is IRawAudioSource)
                    {
                        fileConfig = new NY6FileConfig(audioFileResult.AudioSource as IRawAudioSource);
                        EncodeFactory.AudioSourceRecord.Add(searchResult.Item1, audioFileResult.AudioSource as IRawAudioSource);
                    }
                    else
                    {
                        // Results that are not raw audio are checked from the path instead.
                        fileConfig = new NY6FileConfig(pathName,true);
                    }
                }
                VoiceEncodeManager.IsFileSupport(fileConfig);
            }
            catch (System.Exception e)
            {
                // Only the message survives the rewrap; the original type and stack trace are
                // dropped.
                throw new System.Exception(e.Message);
            }
        }

        protected override bool VerifyInformation
        {
            get
            {
                // Failed ToneFile or ToneFileAgeStamp checks return true here, so a project
                // without a usable tone entry still verifies, and the path rewrite below is
                // skipped.
                if (!EmptyVerifyNode("Information", "ToneFile"))
                    return true;
                if (!VerifyNode("Information", "ToneFileAgeStamp"))
                    return true;

                string projectDir = GetValue("Information", "ProjectDir");
                string tonePath = GetValue("Information", "ToneFile");
                var backpath = tonePath;
                
                bool toneError = false;
                bool toneFlen = false;

                if (!string.IsNullOrEmpty(tonePath))
                {
                    if (!string.IsNullOrEmpty(projectDir))
                    {
                        // The tone path is rebased from the stored ProjectDir onto the loaded
                        // XML's location; if no file exists there, the same file name under
                        // FileFullPath is tried.
                        string tempPath = ProjectFactory.GetRelativePath(projectDir, tonePath);
                        tonePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(XmlDoc.BaseURI).LocalPath, tempPath);
                        if (!File.Exists(tonePath))
                        {
                            if (File.Exists(Path.Combine(FileFullPath, Path.GetFileName(tonePath))))
                            {
                                tonePath = Path.Combine(FileFullPath, Path.GetFileName(tonePath));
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
                        // The support check is called with ChipSeries.NX1; a failure sets
                        // pathError, and loading continues.
                        EncodeFactory.IsSupportToneFile(tonePath, ChipSeries.NX1);
                    }
                    catch
                    {
                        tonePath = (string.IsNullOrEmpty(tonePath)) ? string.Empty : tonePath;
                        toneError = true;
                    }
                    finally
                    {
                        // Always rewrites the ToneFile entry: the resolved path goes into text,
                        // plus pathError, pathRelatively and the path as stored in
                        // songFileBackground.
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

        protected override void VerifyActionFileSupport(string pathName)
        {
            try
            {
                EncodeFactory.IsSupportActionFile(pathName);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        #endregion 晶片驗證

        #region 資訊項目擴充，此屬性，用來控制寫出（true 寫出，false 清除）。

        /// <summary>
        /// Both sections are always reported as modified for NY6, so they are always written.
        /// </summary>
        protected override bool ModifyResourceSection => true;
        protected override bool ModifyCyberonVoiceRecognitionSection => true;
        /// <summary>
        /// Returns true for any project path without reading it.
        /// </summary>
        internal override bool ClearCyberonVoiceRecognitionSection(string projectFilePath) => true;
        #endregion 資訊項目擴充

    }
}
