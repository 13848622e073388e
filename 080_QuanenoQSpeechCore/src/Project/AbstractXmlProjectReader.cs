/*
 * Loads a Q-Speech project XML file in one of two ways: Read turns it into a QSpeechProject, and
 * ReaderXml only checks that the file has the structure a given chip series needs, then returns
 * the XmlDocument with pathError attributes added. Both paths load the file into XmlDoc, set
 * _fileFullPath to the file's folder and check the root structure first. Read then fills the chip,
 * information, options, pins, voice and mute sections, sentences for both pages and pin ranges, in
 * that order. Derived classes supply the series-specific parts through the abstract and virtual
 * members. _version and _basePath are set during verification and read later by the section and
 * path code, so VerifyVersion must run before SetInfo or ModifyVoiceSection.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Version = System.Version;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// XML の読み取りを行います
    /// </summary>
    abstract class AbstractXmlProjectReader
    {
        /// <summary>
        /// ファイルのパス
        /// </summary>
        private string _fileFullPath;

        /// <summary>
        /// バージョン
        /// </summary>
        private Version _version;

        /// <summary>
        /// サウンドファイルのパス格納先のパス
        /// </summary>
        private string _basePath;

        /// <summary>
        /// オプション
        /// </summary>
        private OptionListTree _optionList;

        /// <summary>
        /// オプションを設定します
        /// </summary>
        protected abstract void SetOption();

        /// <summary>
        /// ピンを設定します
        /// </summary>
        /// <param name="key">ピンの種類</param>
        protected abstract void SetPin(PinType key);

        /// <summary>
        /// モードごとの特有処理を行います
        /// </summary>
        protected abstract void SetAfterOption();

        /// <summary>
        /// オプションを検証します
        /// </summary>
        protected abstract bool ModifyOption { get; }

        /// <summary>
        /// サウンドファイルの形式が適正か検証します
        /// </summary>
        /// <param name="filePath">ファイルのパス</param>
        /// <param name="series">モード</param>
        protected abstract void VerifyFileSupport(string filePath, ChipSeries series);

        /// <summary>
        /// ピンを検証します
        /// </summary>
        /// <param name="type">ピンの種類</param>
        protected abstract bool ModifyPin(PinType type);

        /// <summary>
        /// プロジェクト
        /// </summary>
        protected QSpeechProject QSpeechProject { get; private set; }

        /// <summary>
        /// XmlUtility
        /// </summary>
        protected XmlUtility XmlDoc { get; private set; }

        /// <summary>
        /// StepTable 用オプション
        /// </summary>
        protected OptionListTree OptionList
        {
            // Creates the tree on first access, so OptionList is never null. ModifySentence and
            // ModifyPlaySpeed index it by GetSerie.
            get { return _optionList ?? (_optionList = new OptionListTree()); }
        }

        #region 読み取り

        /// <summary>
        /// 読み取ります
        /// </summary>
        /// <param name="filePath">ファイルのパス</param>
        /// <param name="series">読み取りモード</param>
        /// <returns>QSpeechProject</returns>
        internal QSpeechProject Read(string filePath, ChipSeries series = ChipSeries.NY3AD)
        {
            // Coded faults raised anywhere inside are caught at the end and turned into message
            // exceptions. Any other failure is rewrapped with its own message, so callers get an
            // Exception whose inner exception is the original.
            try
            {
                //ファイルのパス取得
                _fileFullPath = Path.GetDirectoryName(filePath);

                //XmlUtility
                XmlDoc = new XmlUtility(new XmlDocument());
                XmlDoc.Load(filePath);

                //プロジェクトファイルか確認
                if (VerifyProjectFile == false)
                {
                    // The file lacks the Project root, the Q-Speech product attribute or one of
                    // the required information nodes. The catch below turns this code into its
                    // message text.
                    throw new FaultException<ErrorCode>(ErrorCode.E0002);
                }

                //プロジェクト生成
                QSpeechProject = new QSpeechProject(GetSerie, false);

                //モードに対応しているか
                if (VerifySeries == false || VerifyVersion == false)
                {
                    // The project was just built from GetSerie, and VerifySeries compares the
                    // file's Series text with that chip's series. VerifyVersion also stores
                    // _version as a side effect, and SetInfo and SetVoiceSection need it. Because
                    // of short-circuiting, the version is parsed only when the series matches, but
                    // a mismatch throws here anyway.
                    throw new Exception(
                        MessageFactory.GetMessage(ErrorCode.E0004, Path.GetFileName(filePath), series.GetDescription() + " "));
                }

                //プロジェクトファイルの IC とアプリの IC が一致しているか
                if (SetChip() == false)
                {
                    // SetChip reports whether XmlDoc could apply the IcName value to the project's
                    // chip. A false result is reported with the same message as a series mismatch.
                    throw new Exception(
                        MessageFactory.GetMessage(ErrorCode.E0004, Path.GetFileName(filePath), series.GetDescription() + " "));
                }

                //情報
                SetInfo();

                //オプション
                SetOption();

                //ピン設定
                SetPins();

                //セクション
                SetSections();

                //センテンス
                SetSentences();

                //モードごとの特有処理
                SetAfterOption();

                // The steps above run in a fixed order: sections are loaded before sentences
                // because SetSentence looks steps' sections up by label among the already loaded
                // sections.
                return QSpeechProject;
            }
            catch (FaultException<ErrorCode> ex)
            {
                // Only the code is kept for the message text; the fault stays reachable as the
                // inner exception.
                throw new Exception(MessageFactory.GetMessage(ex.Code), ex);
            }
            catch (Exception ex)
            {
                // Errors not given a code, such as a failed load or a bad number in the file, keep
                // their own message.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// チップを設定します
        /// </summary>
        private bool SetChip()
        {
            // The result is XmlDoc.SetValue's success flag for the Information/IcName value.
            return XmlDoc.SetValue(QSpeechProject.Chip, "Information", "IcName");
        }

        /// <summary>
        /// 情報を設定します
        /// </summary>
        private void SetInfo()
        {
            XmlDoc.SetValue(QSpeechProject.Info.Client, "Information", "Client");
            XmlDoc.SetValue(QSpeechProject.Info.ProjectNO, "Information", "ProjectNumber");
            XmlDoc.SetValue(QSpeechProject.Info.ProjectName, "Information", "ProjectName");
            XmlDoc.SetValue(QSpeechProject.Info.Description, "Information", "Description");

            // Version comparison is by components, so "1.9" is Major 1, Minor 9 and counts as
            // older than 1.10. For such files _basePath stays unset and voice paths are used as
            // written.
            if (_version.CompareTo(new Version(1, 10)) >= 0)
            {
                _basePath = XmlDoc.GetValue("Information", "ProjectDir");
            }
        }

        /// <summary>
        /// ピンを設定します
        /// </summary>
        private void SetPins()
        {
            // Goes through every pin the project created for its chip. The derived SetPin reads
            // the pin's settings.
            foreach (KeyValuePair<PinType, IPin> pin in QSpeechProject.Pins)
            {
                SetPin(pin.Key);
            }
        }

        /// <summary>
        /// セクションを設定します
        /// </summary>
        private void SetSections()
        {
            // Voice sections are loaded before mute sections. Each list is indexed by node
            // position while it is built.
            SetVoiceSection();
            SetMuteSection();
        }

        /// <summary>
        /// 文章を設定します
        /// </summary>
        private void SetSentences()
        {
            // For NY3BB, NY3BC and NY3BD chips, NY3BBRule is applied to the project before any
            // steps are read from the file.
            if (new[] { ChipSeries.NY3BB, ChipSeries.NY3BC, ChipSeries.NY3BD }.Any(series => series == QSpeechProject.Chip.ICSeries))
            {
                NY3BBRule.SentencesRule(QSpeechProject);
            }

            //文章
            XmlElement pinGroupXml = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "PinGroup", "");
            // Only step tables that exist for this chip (non-null values) are filled.
            foreach (KeyValuePair<StepTableType, NY3StepTable> key in QSpeechProject.Sentences.Items.Where(sentence => sentence.Value != null))
            {
                SetSentence(key.Key, QSpeechProject.Sentences);
            }

            //文章（モードにより追う処理）
            SetSentence_Page2();

            //ピン範囲
            foreach (KeyValuePair<PinType, IPin> pin in QSpeechProject.Pins)
            {
                // Pin ranges are read only after both pages of sentences have been filled.
                SetPinRange(pin.Key);
            }

            //ポップ文章
            XmlDoc.SetValue(QSpeechProject.Sentences.POPSentence.SentenceType, "Option", "SentenceType", pinGroupXml);
            // The first-page pop sentence's type is read before the pop sentence itself. The _2nd
            // lines below do the same for page 2.
            XmlDoc.SetValue(QSpeechProject.Sentences.POPSentence, "Option", "PopSentence", pinGroupXml);
            XmlDoc.SetValue(QSpeechProject.Sentences_Page2.POPSentence.SentenceType, "Option", "SentenceType_2nd", pinGroupXml);
            XmlDoc.SetValue(QSpeechProject.Sentences_Page2.POPSentence, "Option", "PopSentence_2nd", pinGroupXml);
        }

        /// <summary>
        /// 文章を設定します
        /// </summary>
        /// <param name="key">文章のキー</param>
        /// <param name="sentence">文章</param>
        private void SetSentence(StepTableType key, Option_Sentence sentence)
        {
            // The step table is taken once, and AddStep below grows this same table, so
            // stepTable.Count tracks the steps added so far.
            NY3StepTable stepTable = sentence[key];
            // The SentencePin id is the table key, with "_2nd" added only when the collection
            // passed in is the page-2 object itself (reference comparison). For a key K on page 2
            // the id is "K_2nd".
            XmlElement sentenceXml = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "SentencePin", $"{key}{(QSpeechProject.Sentences_Page2 == sentence ? "_2nd" : string.Empty)}");
            XmlElement sentenceGroup = XmlDoc.GetXmlElement(sentenceXml, "SentenceGroup", string.Empty, false);

            // Sentences are looked up by their index as text ("0", "1", …), up to the number of
            // child nodes of SentenceGroup.
            for (int sentenceNo = 0; sentenceNo < sentenceGroup.ChildNodes.Count; sentenceNo++)
            {
                // A missing Sentence element gives null through the null-conditional operator.
                XmlNodeList stepList = XmlDoc.GetXmlElement(sentenceGroup, "Sentence", $"{sentenceNo}", false)?.SelectNodes("Step");
                if (stepList == null || stepList.Count <= 0)
                {
                    // A missing or empty sentence ends reading for the whole table, not just this
                    // sentence, so later sentences are ignored.
                    return;
                }

                // Each Step element becomes one new step at the end of the table.
                for (int stepNo = 0; stepNo < stepList.Count; stepNo++)
                {
                    XmlElement stepXml = (XmlElement)stepList[stepNo];

                    //Max を超えていたら追加できないように
                    if (sentence[key].MaxStepCount > stepTable.Count)
                    {
                        // A new step takes the sentence number of the previous last step, or 0
                        // when the table is empty. Once the table reaches MaxStepCount, the return
                        // below drops the remaining steps and sentences.
                        sentence.AddStep(stepTable.TableType, stepTable.Count == 0 ? 0 : stepTable[stepTable.Count - 1].SentenceNO);
                    }
                    else
                    {
                        return;
                    }

                    // Chips outside NY3BA–NY3BD always have the new step moved into sentence
                    // sentenceNo. For those four chips this happens only while sentenceNo is below
                    // MaxSentenceCount. For example, with a maximum of 4, a step read for sentence
                    // 5 keeps the sentence number AddStep gave it.
                    if (new[] { ChipSeries.NY3BA, ChipSeries.NY3BB, ChipSeries.NY3BC, ChipSeries.NY3BD }.All(series => series != QSpeechProject.Chip.ICSeries) || stepTable.MaxSentenceCount > sentenceNo)
                    {
                        sentence.ModifySentence_Insert_Front(stepTable.TableType, stepTable[stepTable.Count - 1], sentenceNo);
                    }

                    //セクション
                    string sectionName = XmlDoc.GetValue("sectionname", stepXml);
                    // A step with no section name keeps its defaults: its output signals, play
                    // speed and invert are not read either.
                    if (!string.IsNullOrEmpty(sectionName))
                    {
                        // The label is normalized from its digits and its V/M letters. "V12"
                        // becomes "V012" and "M5" becomes "M005". A name with no digit gives an
                        // empty string, which Convert.ToInt32 rejects with a FormatException that
                        // reaches Read's general catch.
                        string seiresStr = Regex.Replace(sectionName, "[^0-9]", string.Empty);
                        string sectionType = Regex.Replace(sectionName, "[^VM]", string.Empty);
                        string newSectionstring = $"{sectionType}{Convert.ToInt32(seiresStr):000}";
                        // A voice section is used only if it has a path or a nonzero mute value,
                        // so empty voice slots are never linked.
                        foreach (NY3Section section in QSpeechProject.VoiceSection.Items.Where(section => section.Label == newSectionstring && (section.Path.Value != string.Empty || section.Mute.Value != 0)))
                        {
                            stepTable[stepTable.Count - 1].Section.Value = section;
                        }
                        // Runs after the voice loop, so if a mute section has the same label it
                        // replaces the voice match.
                        foreach (NY3Section section in QSpeechProject.MuteSection.Items.Where(section => section.Label == newSectionstring && section.Mute.Value != 0))
                        {
                            stepTable[stepTable.Count - 1].Section.Value = section;
                        }

                        //出力信号
                        foreach (KeyValuePair<PinType, ListRuleOption_Step<StepOutputSignalType>> output in stepTable[stepTable.Count - 1].OutputSignal)
                        {
                            // Each output signal attribute is named after its pin key in lower
                            // case.
                            XmlDoc.SetValue(output.Value, $"{output.Key}".ToLower(), stepXml);
                        }

                        //PlaySpeed
                        XmlDoc.SetValue(stepTable[stepTable.Count - 1].PlaySpeed, "PlaySpeed".ToLower(), stepXml);

                        //反転
                        XmlDoc.SetValue(stepTable[stepTable.Count - 1].Invert, "invert", stepXml);
                    }
                }
            }
        }

        /// <summary>
        /// 文章を設定します（モードにより追う処理）
        /// </summary>
        protected virtual void SetSentence_Page2()
        {
            // By default every non-null page-2 table is filled, using "_2nd" SentencePin ids.
            // Derived classes can replace this per series.
            foreach (KeyValuePair<StepTableType, NY3StepTable> key in QSpeechProject.Sentences_Page2.Items.Where(sentence => sentence.Value != null))
            {
                SetSentence(key.Key, QSpeechProject.Sentences_Page2);
            }
        }

        /// <summary>
        /// ピン範囲を設定します
        /// </summary>
        private void SetPinRange(PinType key)
        {
            // Reads the Pin element whose id is the pin key.
            IPin pin = QSpeechProject.Pins[key];
            XmlElement pinXml = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Pin", $"{key}");

            // For each page, the sentence type is set before the range that goes with it.
            XmlDoc.SetValue(pin.Range.SentenceType, "Option", "SentenceType", pinXml);
            XmlDoc.SetValue(pin.Range_2nd.SentenceType, "Option", "SentenceType_2nd", pinXml);
            XmlDoc.SetValue(pin.Range, "Option", "Range", pinXml);
            XmlDoc.SetValue(pin.Range_2nd, "Option", "Range_2nd", pinXml);
        }

        /// <summary>
        /// プロジェクトファイルの構造が合致しているか
        /// </summary>
        private bool VerifyProjectFile
        {
            get
            {
                // The checks run in order and stop at the first missing part. The property is
                // evaluated again on each access.
                if (XmlDoc.VerifyNode("Project", "") == false)
                {
                    return false;
                }

                //属性が指定テキストか
                if (XmlDoc.VerifyAttribute("Project", "product", "Q-Speech") == false)
                {
                    return false;
                }

                if (XmlDoc.VerifyNode("InformationGroup", "") == false)
                {
                    return false;
                }

                if (XmlDoc.VerifyNode("SettingGroup", "") == false)
                {
                    return false;
                }

                if (XmlDoc.VerifyNode("Information", "IcName") == false)
                {
                    return false;
                }

                if (XmlDoc.VerifyNode("Information", "Series") == false)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// ファイルのモードが合致しているか
        /// </summary>
        private bool VerifySeries
        {
            get
            {
                // ChipFactory.SeriesChange normalizes the file's Series text before it is compared
                // with the upper-case enum name of the project's chip series.
                string series = ChipFactory.SeriesChange(XmlDoc.GetValue("Information", "Series"));

                return string.Format("{0}", QSpeechProject.Chip.ICSeries).ToUpper() == series;
            }
        }

        /// <summary>
        /// ファイルのバージョンが合致しているか
        /// </summary>
        private bool VerifyVersion
        {
            get
            {
                try
                {
                    // Parses the root element's version attribute with System.Version. A missing
                    // value or text such as "1" (only one component) throws, and that counts as an
                    // unsupported version. "1.10" parses as Major 1, Minor 10.
                    _version = new Version(XmlDoc.GetValue("version", XmlDoc.XmlDocument.DocumentElement));

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// ファイルのモードを取得します
        /// </summary>
        protected ChipSeries GetSerie
        {
            get
            {
                // Reads the XML again on every access; ModifySentence and ModifyPlaySpeed use it
                // once per step.
                string series = ChipFactory.SeriesChange(XmlDoc.GetValue("Information", "Series"));

                // Returns the first ChipSeries whose upper-case name equals the normalized Series
                // text.
                foreach (ChipSeries chipSeries in Enum.GetValues(typeof(ChipSeries)).Cast<ChipSeries>().Where(chipSeries => series == $"{chipSeries}".ToUpper()))
                {
                    return chipSeries;
                }

                // A Series value matching no enum name is a coded fault, which Read and ReaderXml
                // turn into message text.
                throw new FaultException<ErrorCode>(ErrorCode.E0004);
            }
        }

        /// <summary>
        /// セクション（音声）を設定します
        /// </summary>
        private void SetVoiceSection()
        {
            // Each Node under the Voice Section becomes one voice section, in document order.
            var nodeList = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Section", "Voice").SelectNodes("Node");
            if (nodeList == null || nodeList.Count == 0)
            {
                return;
            }

            for (int sectionNo = 0; sectionNo < nodeList.Count; sectionNo++)
            {
                // Nodes beyond the section list's Max are ignored. Items[sectionNo] below
                // addresses the section just added only when the list was empty before the loop.
                if (QSpeechProject.VoiceSection.Max > QSpeechProject.VoiceSection.Items.Count)
                {
                    QSpeechProject.AddVoiceSection(VoiceEncodingFactor.None);
                }
                else
                {
                    return;
                }

                XmlElement node = (XmlElement)nodeList[sectionNo];

                //保存種類
                XmlDoc.SetValue(QSpeechProject.VoiceSection.Items[sectionNo].Factor, "factor", node);

                //ミュート
                string muteStr = XmlDoc.GetValue("Mute".ToLower(), node);
                // An absent or empty mute attribute keeps the section's default mute value.
                if (!string.IsNullOrEmpty(muteStr))
                {
                    QSpeechProject.VoiceSection.Items[sectionNo].Mute.Value = Convert.ToInt32(muteStr);
                }

                //日付
                string dateStr = XmlDoc.GetValue("ageStamp", node);
                // ageStamp is read as DateTime ticks. An empty value or "0" gives the current
                // time, and non-numeric text throws a FormatException.
                QSpeechProject.VoiceSection.Items[sectionNo].LastWriteTime = !string.IsNullOrEmpty(dateStr) && Convert.ToInt64(dateStr) != 0 ? new DateTime(Convert.ToInt64(dateStr)) : DateTime.Now;

                //パス
                string path = XmlDoc.GetValue("songFile", node);
                // From version 1.10 on, the stored path is made relative to the saved ProjectDir
                // and then resolved against the project file's own location. This way the path
                // follows the project file when it is opened somewhere other than ProjectDir.
                if (!string.IsNullOrEmpty(path) && _version.CompareTo(new Version(1, 10)) >= 0 && !string.IsNullOrEmpty(_basePath))
                {
                    string relativePath = XmlDoc.GetRelativePath(_basePath, path);
                    path = XmlDoc.ConvertToAbsoluteURL(new Uri(XmlDoc.XmlDocument.BaseURI).LocalPath, relativePath);
                }

                // If the resolved file does not exist but a file with the same name sits next to
                // the project file, that file is used instead.
                if (!string.IsNullOrEmpty(path) && !File.Exists(path) && File.Exists(Path.Combine(_fileFullPath, Path.GetFileName(path))))
                {
                    path = Path.Combine(_fileFullPath, Path.GetFileName(path));
                }

                try
                {
                    // The Path setter may reject the value.
                    QSpeechProject.VoiceSection.Items[sectionNo].Path.Value = path;
                }
                catch (FaultException<ErrorCode> ex)
                {
                    // A coded rejection is raised again with the same code, so Read reports that
                    // code's message.
                    throw new FaultException<ErrorCode>(ex.Code);
                }
                catch
                {
                    // For any other failure, a non-empty path is still stored with a leading
                    // asterisk if the section has no path yet. Otherwise the file is reported with
                    // E0004.
                    if (!string.IsNullOrEmpty(path) && QSpeechProject.VoiceSection.Items[sectionNo].Path.Value == string.Empty)
                    {
                        QSpeechProject.VoiceSection.Items[sectionNo].Path.Value = "*" + path;
                    }
                    else
                    {
                        throw new FaultException<ErrorCode>(ErrorCode.E0004);
                    }
                }

                //再生速度
                SetValueVoiceSectionPlaySpeed(node, QSpeechProject.VoiceSection.Items[sectionNo]);
            }
        }

        /// <summary>
        /// セクション（ミュート）を設定します
        /// </summary>
        protected virtual void SetMuteSection()
        {
            // The null-conditional operator makes a file without a Mute section load with no mute
            // sections.
            XmlNodeList nodeList = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Section", "Mute")?.SelectNodes("Node");
            if (nodeList == null || nodeList.Count == 0)
            {
                return;
            }

            for (int sectionNo = 0; sectionNo < nodeList.Count; sectionNo++)
            {
                if (QSpeechProject.MuteSection.Max > QSpeechProject.MuteSection.Items.Count)
                {
                    // New mute sections start with mute 0 and PlaySpeed.F9200. Nodes beyond Max
                    // are ignored by the return below.
                    QSpeechProject.AddMuteSection(0, PlaySpeed.F9200);
                }
                else
                {
                    return;
                }

                XmlElement node = (XmlElement)nodeList[sectionNo];

                //ミュート
                string muteStr = XmlDoc.GetValue("Mute".ToLower(), node);
                if (!string.IsNullOrEmpty(muteStr))
                {
                    // Play speed is read only when the node has a mute value; otherwise the F9200
                    // default stays.
                    QSpeechProject.MuteSection.Items[sectionNo].Mute.Value = Convert.ToInt32(muteStr);

                    //再生速度
                    XmlDoc.SetValue(QSpeechProject.MuteSection.Items[sectionNo].PlaySpeed, !string.IsNullOrEmpty(XmlDoc.GetValue("PlaySpeed", node)) ? "PlaySpeed" : "PlaySpeed".ToLower(), node);
                }
            }
        }

        /// <summary>
        /// セクション（音声）の再生速度を設定します
        /// </summary>
        /// <param name="xmlNode">XmlElement</param>
        /// <param name="section">音声セクション</param>
        protected virtual void SetValueVoiceSectionPlaySpeed(XmlElement xmlNode, NY3Section section)
        {
            //再生速度
            XmlDoc.SetValue(section.PlaySpeed, !string.IsNullOrEmpty(XmlDoc.GetValue("PlaySpeed", xmlNode)) ? "PlaySpeed" : "PlaySpeed".ToLower(), xmlNode);
        }

        #endregion 読み取り

        #region 読み取れるプロジェクトファイル検証

        /// <summary>
        /// XML が正しいなら文法が直っており、構造は別物でも読み込めるのでそれの確認
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="series">検証モード</param>
        public XmlDocument ReaderXml(string path, ChipSeries series)
        {
            // Only checks the document and does not build a project. Every failed check is
            // reported with E0002. The returned document can have songFile values rewritten and
            // pathError attributes added by ModifyVoiceSection.
            try
            {
                //ファイルのパス取得
                _fileFullPath = Path.GetDirectoryName(path);

                //XmlUtility
                XmlDoc = new XmlUtility(new XmlDocument());
                XmlDoc.Load(path);

                //プロジェクトファイルか確認
                if (VerifyProjectFile == false || VerifyVersion == false)
                {
                    // VerifyVersion runs here too, because ModifyVoiceSection needs _version.
                    throw new FaultException<ErrorCode>(ErrorCode.E0002);
                }

                //プロジェクトファイルのシリーズと見るシリーズが一致しているか
                if (GetSerie != series)
                {
                    // GetSerie itself throws E0004 for an unknown series. A known series that
                    // differs from the requested one gives E0002.
                    throw new FaultException<ErrorCode>(ErrorCode.E0002);
                }

                //オプション
                if (!ModifyOption)
                {
                    // The derived class checks the option part of the file.
                    throw new FaultException<ErrorCode>(ErrorCode.E0002);
                }

                //セクションモードごとの処理
                if (!ModifySection(series))
                {
                    // Sections are checked before pins and sentences. ModifyVoiceSection also sets
                    // _basePath.
                    throw new FaultException<ErrorCode>(ErrorCode.E0002);
                }

                //ピン設定
                if (!ModifyPins)
                {
                    throw new FaultException<ErrorCode>(ErrorCode.E0002);
                }

                //文章
                if (ModifySentences() == false)
                {
                    throw new FaultException<ErrorCode>(ErrorCode.E0002);
                }

                // Returns the loaded document, including any changes made while checking it.
                return XmlDoc.XmlDocument;
            }
            catch (FaultException<ErrorCode> exxx)
            {
                // The catches mirror Read: coded faults become their message text, and other
                // errors keep their own message.
                throw new Exception(MessageFactory.GetMessage(exxx.Code), exxx);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// セクションを検証します
        /// </summary>
        /// <param name="series">モードの種類</param>
        private bool ModifySection(ChipSeries series)
        {
            //音声セクション
            if (!ModifyVoiceSection(series))
            {
                // Voice sections are checked first, and a failure skips the mute check.
                return false;
            }

            //ミュートセクション
            if (!ModifyMuteSection(series))
            {
                return false;
            }

            return true;
        }
        private bool ModifyVoiceSection(ChipSeries series)
        {
            // Files of version 1.10 or later must have Information/ProjectDir. Its value becomes
            // the base for rebasing song paths below.
            if (_version.CompareTo(new Version(1, 10)) >= 0)
            {
                if (!XmlDoc.VerifyNode("Information", "ProjectDir"))
                {
                    return false;
                }
                _basePath = XmlDoc.GetValue("Information", "ProjectDir");
            }

            XmlNodeList nodeList = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Section", "Voice").SelectNodes("Node");
            if (nodeList == null || nodeList.Count == 0)
            {
                // A file without voice nodes passes this check.
                return true;
            }

            for (int secNo = 0; secNo < nodeList.Count; secNo++)
            {
                bool relativeFlag = false;
                // Only a node whose own sound file fails VerifyFileSupport is marked
                // pathError="True".
                bool exisFalseOnce = false;
                // Every node must have the mute, factor and ageStamp attributes with text, and
                // must pass the play speed check. The first failure rejects the whole file.
                XmlElement node = (XmlElement)nodeList[secNo];

                //パス
                XmlNodeList nodelist = node.SelectNodes("songFile");
                if (nodelist == null)
                {
                    return false;
                }

                //ミュート
                nodelist = node.SelectNodes($"@{"Mute".ToLower()}");
                if (string.IsNullOrEmpty(nodelist?[0].Value))
                {
                    return false;
                }

                //再生速度
                if (!ModifyPlaySpeed(node))
                {
                    return false;
                }

                //サウンドファイルの形式
                nodelist = node.SelectNodes("@factor");
                if (string.IsNullOrEmpty(nodelist?[0].Value))
                {
                    return false;
                }

                //録音日
                nodelist = node.SelectNodes("@ageStamp");
                if (string.IsNullOrEmpty(nodelist?[0].Value))
                {
                    return false;
                }
                // Resolves the path the same way SetVoiceSection does. relativeFlag records that a
                // rebased path must not be written back into songFile.
                string path = XmlDoc.GetValue("songFile", node);
                if (!string.IsNullOrEmpty(path) && _version.CompareTo(new Version(1, 10)) >= 0 && !string.IsNullOrEmpty(_basePath))
                {
                    string relativePath = XmlDoc.GetRelativePath(_basePath, path);
                    path = XmlDoc.ConvertToAbsoluteURL(new Uri(XmlDoc.XmlDocument.BaseURI).LocalPath, relativePath);
                    relativeFlag = true;
                }

                //パスが実在するかだが、絶対パスだけだと NEW が使えなくなるので。通る必要は無いので除外
                if (!string.IsNullOrEmpty(path) && !File.Exists(path) && File.Exists(Path.Combine(_fileFullPath, Path.GetFileName(path))))
                {
                    // The file found next to the project file replaces the path. Clearing
                    // relativeFlag makes the write-back below store this found path.
                    path = Path.Combine(_fileFullPath, Path.GetFileName(path));
                    relativeFlag = false;
                }

                //サウンドファイルの形式が適正か
                try
                {
                    // The derived class throws for a file it does not support. The exception is
                    // caught, so a bad sound file only marks the node and never rejects the
                    // project.
                    VerifyFileSupport(path, series);
                }
                catch
                {
                    // A null path becomes an empty string, so the write-back below stores empty
                    // text.
                    path = string.IsNullOrEmpty(path) ? string.Empty : path;
                    exisFalseOnce = true;
                }
                finally
                {
                    // Runs whether or not the check threw, so every voice node gets a pathError
                    // attribute of "True" or "False".
                    nodelist = node.SelectNodes("songFile");
                    if ((nodelist != null && nodelist.Count > 0) && !relativeFlag)
                    {
                        nodelist[0].Value = path;
                    }
                    node.SetAttribute("pathError", $"{exisFalseOnce}");
                }
            }

            // Reached only when every voice node had all required attributes.
            return true;
        }
        protected virtual bool ModifyMuteSection(ChipSeries series)
        {
            // Virtual so a series can check mute nodes in its own way. By default a file with no
            // mute nodes passes.
            XmlNodeList nodeList = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Section", "Mute").SelectNodes("Node");
            if (nodeList == null || nodeList.Count == 0)
            {
                return true;
            }

            for (int secNo = 0; secNo < nodeList.Count; secNo++)
            {
                XmlElement node = (XmlElement)nodeList[secNo];

                //ミュート
                if (node.SelectNodes($"@{"Mute".ToLower()}") == null)
                {
                    return false;
                }
            }

            return true;
        }

        //ピン設定
        private bool ModifyPins
        {
            // Every PinType value must pass the derived ModifyPin. All stops at the first pin that
            // fails.
            get { return Enum.GetValues(typeof(PinType)).Cast<PinType>().All(ModifyPin); }
        }

        /// <summary>
        /// 文章を検証します
        /// </summary>
        private bool ModifySentences()
        {
            //グループ
            XmlElement pinGroup = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "PinGroup", "");
            // The PinGroup element must exist before its options can be checked.
            if (pinGroup == null)
            {
                return false;
            }

            //ポップセンテンス
            if (XmlDoc.VerifyNode("Option", "PopSentence", pinGroup) == false)
            {
                // The page-1 pop sentence is always required. The page-2 pop sentence and the
                // types are checked through virtual methods below.
                return false;
            }

            //センテンス
            if (ModifySentence() == false)
            {
                // The page-1 sentences are checked before the page-2 options, and the page-2
                // sentences are checked last.
                return false;
            }

            //モードによりポップセンテンス２
            if (ModifyPopSentence_2nd(pinGroup) == false)
            {
                return false;
            }

            //センテンスのタイプ
            if (ModifySentenceType(pinGroup) == false)
            {
                return false;
            }

            //モードにより文章２
            if (ModifySentence_Page2() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 文章を検証します
        /// </summary>
        /// <param name="mode">モード（センテンス or センテンス_2nd）</param>
        private bool ModifySentence(bool mode = false)
        {
            // A pin with no SentencePin element is skipped. A pin that has one must have a
            // SentenceGroup, and every Sentence in it must have at least one Step.
            foreach (object key in Enum.GetValues(typeof(PinType)))
            {
                // With mode set, the id gets "_2nd", so the same method checks page-2 sentences.
                XmlElement pinSentence = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "SentencePin", $"{key}{(mode ? "_2nd" : string.Empty)}");
                if (pinSentence == null)
                {
                    continue;
                }

                //グループ
                XmlElement sentenceGroup = XmlDoc.GetXmlElement(pinSentence, "SentenceGroup", string.Empty, false);
                if (sentenceGroup == null)
                {
                    return false;
                }

                XmlNodeList sentenceNodeList = sentenceGroup.SelectNodes("Sentence");
                if (sentenceNodeList == null)
                {
                    continue;
                }

                foreach (object sentenceNode in sentenceNodeList)
                {
                    //ステップ
                    XmlNodeList stepNodeList = ((XmlNode)sentenceNode).SelectNodes("Step");
                    if (stepNodeList == null || stepNodeList.Count <= 0)
                    {
                        return false;
                    }

                    foreach (XmlNode stepXml in stepNodeList)
                    {
                        // Each step is checked for a sectionname attribute and for play speed.
                        if (stepXml.SelectNodes("@sectionname") == null)
                        {
                            return false;
                        }

                        if (!ModifyPlaySpeed(stepXml))
                        {
                            return false;
                        }

                        // The invert attribute is required only when the option list for the
                        // file's series contains StepInvert.
                        if (OptionList[GetSerie].ContainsKey(ItemType.StepInvert) && stepXml.SelectNodes("@invert") == null)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Step の再生速度を検証します
        /// </summary>
        /// <param name="stepXml">Step XmlNode</param>
        /// <returns>成功したか</returns>
        protected virtual bool ModifyPlaySpeed(XmlNode stepXml)
        {
            // Play speed is checked only for series whose options contain ItemType.PlaySpeed;
            // other series always pass.
            if (OptionList[GetSerie].ContainsKey(ItemType.PlaySpeed))
            {
                //PlaySpeed
                XmlNodeList nodeList = stepXml.SelectNodes("@playspeed");
                if (nodeList == null)
                {
                    return false;
                }

                //存在するか
                if (nodeList.Count == 0)
                {
                    // The lower-case attribute is checked first, and the camel-case name is
                    // checked only when it is absent. So playspeed="" fails even if a non-empty
                    // PlaySpeed is also present, because the else branch below is taken.
                    nodeList = stepXml.SelectNodes("@PlaySpeed");
                    if (string.IsNullOrEmpty(nodeList?[0].Value))
                    {
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(nodeList[0].Value))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 文章を検証します（モードにより違う処理）
        /// </summary>
        /// <param name="pinGroupXml">XmlElement</param>
        /// <returns>検証ができたか</returns>
        protected virtual bool ModifyPopSentence_2nd(XmlElement pinGroupXml)
        {
            // By default the page-2 pop sentence option is required. A series without a second
            // page can override this.
            return XmlDoc.VerifyNode("Option", "PopSentence_2nd", pinGroupXml);
        }

        /// <summary>
        /// 文章を検証します（モードにより違う処理）
        /// </summary>
        /// <param name="pinGroupXml">XmlElement</param>
        /// <returns>検証ができたか</returns>
        protected virtual bool ModifySentenceType(XmlElement pinGroupXml)
        {
            // Both the page-1 and page-2 sentence type options must be present. Derived classes
            // can override this rule.
            if (XmlDoc.VerifyNode("Option", "SentenceType", pinGroupXml) == false)
            {
                return false;
            }

            if (XmlDoc.VerifyNode("Option", "SentenceType_2nd", pinGroupXml) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 文章を検証します（センテンス_2）
        /// </summary>
        private bool ModifySentence_Page2()
        {
            //センテンス
            if (ModifySentence(true) == false)
            {
                return false;
            }

            return true;
        }

        #endregion 読み取れるプロジェクトファイル検証
    }
}
