/*
 * Loads a VALRATRA project file into a SpiEncoderProject and keeps resource fingerprints that let
 * unchanged files be recognised. The helper overrides every section loader of
 * Abstract_ProjectHelper with an empty body except the user-defined one. That loader reads each
 * Resource node, applies its alignment and padding, and resolves its file path: it retries with
 * the folder of an earlier replacement path, asks the user about missing files, and warns when a
 * file's write time differs from the stored stamp. State such as isCheckDate and lastErrorSongPath
 * carries from one node to the next, as do the message-box flags kept on the base class.
 * ResourceInformation records a file's path, write time and MD5, and ResourceLog keeps a bounded
 * list of these records to search later.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Project helper for the VALRATRA family: most section loaders are empty here, so only user-defined
    /// resource sections and voice alignment, padding, factor and play speed are read from the
    /// project file.
    /// </summary>
    public class VALRATRA_Base_ProjectHelper : Abstract_ProjectHelper
    {
        /// <summary>
        /// All loading state is kept by Abstract_ProjectHelper; this constructor only forwards the
        /// project.
        /// </summary>
        public VALRATRA_Base_ProjectHelper(SpiEncoderProject project) : base(project)
        {
        }

        protected override void SetVoiceOption(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetLEDStripOption(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetMidiOption(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetActionOption(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetTone(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetLEDStringSection(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetVoiceTagSection(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetReservedSections(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetActionSection(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetUserDefinedSection(System.Xml.XmlDocument xmlDocument)
        {
            // Shared by every node of the loop. Once the user answers the date warning so that
            // MessageBoxShow returns true, later sections skip the check.
            bool isCheckDate = true;

            var resourceNode = Abstract_ProjectHelper.GetXmlElement(xmlDocument.DocumentElement, NodeName.SECTION, NodeName.RESOURCE_SECTION, true);

            // A missing Resource section or one with no Node children leaves the project's
            // user-defined sections untouched.
            XmlNodeList sectionNodes = resourceNode?.SelectNodes(NodeName.NODE);
            if (sectionNodes == null || sectionNodes.Count == 0)
                return;

            // Holds the last path for which the user confirmed I0008; later nodes whose file is
            // missing are tried in that path's folder.
            string lastErrorSongPath = string.Empty;

            for (int index = 0; index < sectionNodes.Count; index++)
            {
                // Sections are added only while fewer than Max exist. For example, with Max 4 and
                // six nodes in the file, the last two nodes are never read.
                if (this.Project.UserDefinedSection.Max > this.Project.UserDefinedSection.Items.Count)
                    this.Project.AddUserDefinedSection(null);
                else break;

                var xmlSectionElement = (XmlElement)sectionNodes[index];

                // The section just added is the last item, and it is the one this node fills.
                var section = this.Project.UserDefinedSection.Items[this.Project.UserDefinedSection.Items.Count - 1];
                SetBeforeUserDefinedSectionOption(section, xmlSectionElement);

                var timeStamp = Abstract_ProjectHelper.GetValue(NodeName.AGE_STAMP, xmlSectionElement);
                // An ageStamp holds DateTime ticks. When it is missing or zero, the current time
                // is used instead, so an existing file will almost always fail the two-second
                // check below.
                DateTime designatedTime = !string.IsNullOrEmpty(timeStamp) && Convert.ToInt64(timeStamp) != 0
                                              ? new DateTime(Convert.ToInt64(timeStamp))
                                              : DateTime.Now;

                //Read File Path
                var songPath = Abstract_ProjectHelper.GetValue(NodeName.SONG_FILE, xmlSectionElement);
                bool pathRelatively;
                // An unparsable or missing pathRelatively value counts as false, which means
                // songPath is taken as an absolute path.
                if (!bool.TryParse(xmlSectionElement != null ? Abstract_ProjectHelper.GetValue(NodeName.PATH_RELATIVELY, xmlSectionElement) : "false", out pathRelatively))
                    pathRelatively = false;
                var tempBackgroundPath = xmlSectionElement != null ? Abstract_ProjectHelper.GetValue(NodeName.SONG_FILE_BACKGROUND, xmlSectionElement) : null;


                if (!string.IsNullOrEmpty(songPath))
                {
                    // The conversion runs only for absolute paths and only when BasePath is set.
                    // The path is made relative to BasePath and then resolved against the folder
                    // of the project file being loaded.
                    if (!string.IsNullOrEmpty(this.BasePath) && !pathRelatively)
                    {
                        //將file路徑轉成跟basepath相對路徑
                        var relatePath = Quaneno.SpiEncoder.Core.Factory.ProjectFactory.GetRelativePath(this.BasePath, songPath);

                        //將相對路徑转成根据project檔路径的绝对路径
                        songPath = Quaneno.SpiEncoder.Core.Factory.ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, relatePath);
                    }


                    // If the file is missing and the user earlier confirmed a replacement, the
                    // same file name is tried in that replacement's folder before any prompt is
                    // shown.
                    if (!File.Exists(songPath) && !string.IsNullOrEmpty(lastErrorSongPath))
                    {
                        songPath = Path.Combine(Path.GetDirectoryName(lastErrorSongPath), Path.GetFileName(songPath));
                    }


                    var tempPath = string.Empty;
                    bool isFinished = false;
                    bool isSetNewData = false;
                    string path = string.Empty;
                    var isChangePath = false;

                    // Each pass checks one candidate path. A missing file throws into the catch
                    // below, where the error hook may change tempPath, songPath or isFinished
                    // before the next pass.
                    while (!isFinished)
                    {
                        this.SaveMouse();
                        try
                        {
                            // tempPath, once set, takes priority over songPath as the candidate.
                            if (!File.Exists(!string.IsNullOrEmpty(tempPath) ? tempPath : songPath))
                            {
                                tempPath = songPath;
                                path = tempPath;
                                // Throwing sends the missing-file case to the same catch block as
                                // any other failure. The message text built here is compared again
                                // in the catch.
                                throw new Exception(Quaneno.SpiEncoder.Core.Factory.MessageFactory.GetMaessage(Collection.ErrorCode.E0002, Path.GetFileName(tempPath)));
                            }

                            this.SaveMouse();
                            this.MouseWait();
                            path = tempPath != string.Empty ? tempPath : songPath;
                            // The section's path is set only after the file has been confirmed to
                            // exist.
                            section.Path.Value = path;
                            this.LoadMouse();

                            // isSetNewData is true only on a pass that follows a missing-file
                            // error. Here the user is asked whether the new path's folder should
                            // be used for later missing files.
                            if (isSetNewData)
                                if (YesNoMessageBoxShow(Collection.ErrorCode.I0008))
                                {
                                    lastErrorSongPath = path;
                                }

                            if (isCheckDate)
                            {
                                if (!string.IsNullOrEmpty(section.Path.Value))
                                {
                                    if (File.Exists(section.Path.Value))
                                    {
                                        // Tick difference between the file's last write time and
                                        // the stored stamp. For example, a file written 3 seconds
                                        // after its stamp gives |3| >= 2, which raises W0000/I0005
                                        // and sets OnlySave. A difference under 2 seconds is
                                        // accepted in either direction.
                                        var time = File.GetLastWriteTime(section.Path.Value).Ticks - designatedTime.Ticks;

                                        if (Math.Abs(new TimeSpan(time).TotalSeconds) >= 2)
                                        {
                                            if (MessageBoxShow(new Collection.ErrorCode[] { Collection.ErrorCode.W0000, Collection.ErrorCode.I0005 }, section.Label))
                                                isCheckDate = false;

                                            OnlySave = true;
                                        }
                                    }
                                }
                            }
                            isFinished = true;
                        }
                        catch (System.Exception e)
                        {
                            this.LoadMouse();

                            // This is true only when the exception carries the missing-file
                            // message for the current path; other errors leave it false.
                            isSetNewData = e.Message == Quaneno.SpiEncoder.Core.Factory.MessageFactory.GetMaessage(Collection.ErrorCode.E0002, Path.GetFileName(path));

                            int result = 0;

                            // With messages on, the user is asked unless an earlier No or Cancel
                            // switched prompts off. In that case the previous answer in
                            // LastMessageBox is reused.
                            if (ShowMessage)
                            {
                                result = !IsNotShowMessageChangePath
                                ? ErrorMessageBoxShow(e.Message)
                                : LastMessageBox;
                            }
                            else
                            {
                                // With messages off, result stays 0 and the loop ends after this
                                // pass, so the section's path is not set from this node.
                                isChangePath = true;
                            }
                            // Overrides get tempPath and songPath by reference, and isFinished
                            // under the name isSetNewData, so they can supply a new candidate path
                            // or end the loop. In this class the hook is empty.
                            this.UserDefinedSectionErrorAction(xmlDocument, section, result, ref tempPath, ref songPath, ref isFinished);

                            if (ShowMessage && !IsNotShowMessageChangePath)
                            {
                                // A No or Cancel answer turns prompting off for every later error
                                // in this load.
                                IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
                            }
                            LastMessageBox = result;
                        }

                        if (isChangePath && !ShowMessage)
                            break;
                    }

                    // A stored background path that differs from the resolved path sets OnlySave.
                    if (!string.IsNullOrEmpty(tempBackgroundPath))
                        if (section.Path.Value != tempBackgroundPath)
                        {
                            OnlySave = true;
                        }
                }
                else
                {
                    // An empty or missing songFile clears the section's path instead of leaving an
                    // older value in place.
                    section.Path.Value = string.Empty;
                }
            }
        }

        protected override void SetCyberonVoiceRecognitionSection(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetRecordSection(System.Xml.XmlDocument xmlDocument)
        {
        }

        /// <summary>
        /// New voice sections start with Factor17 and Hz7812; the values read later in
        /// SetBefore/SetAfterVoiceSectionOption may replace them.
        /// </summary>
        protected internal override void AddVoiceSection()
        {
            this.Project.AddVoiceSection(null, Quaneno.Core.VoiceEncodingFactor.Factor17, PlaySpeed.Hz7812);
        }

        /// <summary>
        /// The factor is read only when the section carries an NY7Option; other voice sections keep
        /// their default.
        /// </summary>
        protected internal override void SetBeforeVoiceSectionOption(Voice_Section section, XmlElement xmlNode)
        {
            var option = section.Options.GetOption<NY7Option>();
            if (option == null)
                return;

            Abstract_ProjectHelper.SetValue(option.Factor, NodeName.FACTOR, xmlNode, true);
        }

        /// <summary>
        /// Play speed needs an NY7Option. Alignment and padding are applied to every section when
        /// they parse as integers no larger than their maximum. For example, with MaxAlignment 4,
        /// "8" is ignored and "2" is applied.
        /// </summary>
        protected internal override void SetAfterVoiceSectionOption(Voice_Section section, XmlElement xmlNode, Quaneno.Core.ProductVersion product)
        {
            var option = section.Options.GetOption<NY7Option>();
            if (option != null)
                Abstract_ProjectHelper.SetValue(option.PlaySpeed, NodeName.PLAY_SPEED, xmlNode, true);

            string value = Abstract_ProjectHelper.GetValue(NodeName.ALIGNMENT, xmlNode);
            int tempInt;
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out tempInt) && (tempInt <= section.MaxAlignment.Value))
                section.Alignment.Value = tempInt;

            value = Abstract_ProjectHelper.GetValue(NodeName.PADDING, xmlNode);
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out tempInt) && (tempInt <= section.MaxPadding.Value))
                section.Padding.Value = tempInt;
        }

        /// <summary>
        /// Applies the same alignment and padding rule to a user-defined section;
        /// SetUserDefinedSection calls it before the node's path is resolved.
        /// </summary>
        protected internal void SetBeforeUserDefinedSectionOption(Abstract_UserDefined_Section<UserDefined_Section> section, XmlElement xmlNode)
        {
            string value = Abstract_ProjectHelper.GetValue(NodeName.ALIGNMENT, xmlNode);
            int tempInt;
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out tempInt) && (tempInt <= section.MaxAlignment.Value))
                section.Alignment.Value = tempInt;

            value = Abstract_ProjectHelper.GetValue(NodeName.PADDING, xmlNode);
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out tempInt) && (tempInt <= section.MaxPadding.Value))
                section.Padding.Value = tempInt;
        }

        /// <summary>
        /// Error hook for the path loop in SetUserDefinedSection. The empty body here changes none
        /// of the ref values.
        /// </summary>
        protected virtual void UserDefinedSectionErrorAction(System.Xml.XmlDocument xmlDocument, Abstract_UserDefined_Section<UserDefined_Section> section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
        {
        }

        protected override void SetLEDStripSection(System.Xml.XmlDocument xmlDocument)
        {
        }

        protected override void SetMidiSection(System.Xml.XmlDocument xmlDocument)
        {
        }
    }

    /// <summary>
    /// Holds one voice section's current factor together with the ordered list of factors it may
    /// use, plus a ROM size per factor.
    /// </summary>
    public class VoiceSectionInformation
    {
        public Quaneno.Core.VoiceEncodingFactor Factor { get; set; }
        /// <summary>
        /// Position of Factor in List, or -1 when Factor is not in List.
        /// </summary>
        public int Index
        {
            get
            {
                return List.IndexOf(Factor);
            }
        }
        public bool IsOverRomSize { get; set; }
        public int ShiftCount { get; set; }
        public Quaneno.Core.VoiceEncodingBandwidth Bandwidth { get; set; }
        /// <summary>
        /// MaxFactor reads the first entry of List and MinFactor the last, so List is expected to
        /// run from largest to smallest factor. Both getters throw ArgumentOutOfRangeException when
        /// List is empty.
        /// </summary>
        public Quaneno.Core.VoiceEncodingFactor MaxFactor
        {
            get
            {
                return List[0];
            }        
        }
        public Quaneno.Core.VoiceEncodingFactor MinFactor
        {
            get
            {
                return List[List.Count - 1];
            }
        }
        public List<Quaneno.Core.VoiceEncodingFactor> List { get; set; } = new List<Quaneno.Core.VoiceEncodingFactor>();
        public Dictionary<Quaneno.Core.VoiceEncodingFactor, int> VoiceRomSize { get; } = new Dictionary<Quaneno.Core.VoiceEncodingFactor, int>();
    }

    /// <summary>
    /// A fingerprint of one source file together with the parameters it was processed with, so an
    /// earlier result can be reused when nothing has changed.
    /// </summary>
    public class ResourceInformation<T>
    {
        internal ResourceInformation(string filePath, T source, params object[] parameters)
        {
            this.FilePath = filePath;
            // The constructor reads the whole file at once, so a missing or locked file makes it
            // throw.
            this.LastWriteTime = File.GetLastWriteTime(filePath);

            using (var stream = File.OpenRead(filePath))
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    var key = md5.ComputeHash(stream);
                    // Each hash byte becomes two uppercase hex digits, and the pairs are joined
                    // with dashes. For example, bytes 0x0A and 0xFF give "0A-FF".
                    this.Hash = string.Join("-", key.Select(item => string.Format("{0:X2}", item)));
                }
            }

            this.Source = source;
            this.Parameters = parameters;
        }

        internal string FilePath
        {
            get;
        }

        internal DateTime LastWriteTime
        {
            get;
        }

        internal string Hash
        {
            get;
        }

        public T Source
        {
            get;
            internal set;
        }

        internal object[] Parameters
        {
            get;
        }

        /// <summary>
        /// Paths and parameter counts must match. With complete set, the write time and MD5 must
        /// also match. Parameters are then compared pairwise with Equals, so a null parameter in
        /// this record throws NullReferenceException.
        /// </summary>
        internal bool Compare(ResourceInformation<T> information, bool complete = true)
        {
            var isEqual = this.FilePath == information.FilePath
                && information.Parameters.Length == this.Parameters.Length
                && (!complete || ((this.LastWriteTime == information.LastWriteTime) && (this.Hash == information.Hash)));

            if (isEqual == false)
                return isEqual;

            for (int index = 0; index < this.Parameters.Length; index++)
            {
                if (this.Parameters[index].Equals(information.Parameters[index]) == false)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Log of recent resource records, capped at MaxSourceRecordCount. Add and Search lock on the
    /// list itself.
    /// </summary>
    public class ResourceLog<T> : List<ResourceInformation<T>>
    {
        internal ResourceLog(int maxSourceRecordCount)
        {
            this.MaxSourceRecordCount = maxSourceRecordCount;
        }

        private int MaxSourceRecordCount
        {
            get;
        }

        /// <summary>
        /// Entries with the same path and parameters are removed first, whatever their time or
        /// hash, so each path and parameter set appears at most once. The oldest entry is dropped
        /// when the cap is exceeded. For example, with a cap of 3, adding a fourth distinct record
        /// removes the entry at index 0.
        /// </summary>
        public void Add(ResourceInformation<T> information, T source)
        {
            lock (this)
            {
                var dummyList = this.Where(item => item.Compare(information, false)).ToArray();
                foreach (var dummy in dummyList)
                    this.Remove(dummy);
                information.Source = source;

                base.Add(information);
                if (this.Count > this.MaxSourceRecordCount)
                    this.RemoveAt(0);
            }
        }

        /// <summary>
        /// Builds the record here, which hashes the file, and then stores source in it.
        /// </summary>
        internal void Add(string filePath, T source, params object[] parameters)
        {
            this.Add(new ResourceInformation<T>(filePath, source, parameters), source);
        }

        /// <summary>
        /// Returns (null, null) when the file does not exist. Otherwise it returns a fresh
        /// fingerprint with a default Source, paired with the first logged record that fully
        /// matches it, or null when none does.
        /// </summary>
        public Tuple<ResourceInformation<T>, ResourceInformation<T>> Search(string filePath, params object[] parameters)
        {
            if (!File.Exists(filePath))
                return Tuple.Create<ResourceInformation<T>, ResourceInformation<T>>(null, null);

            // The file is hashed before the lock is taken, so other threads are not held up while
            // it is read.
            var information = new ResourceInformation<T>(filePath, default(T), parameters);
            lock (this)
            {
                return Tuple.Create(information, this.FirstOrDefault(item => item.Compare(information, true)));
            }
        }
    }
}
