/*
 * Manages an instrument database stored as an archive at IdbFilePath, with XML metadata read and
 * written through IdbXmlFileReader and IdbXmlFileWriter, and wave source files held inside the
 * archive. Construction either opens an existing file or starts empty metadata, and each instance
 * gets its own temporary working folder for extracted sources, which Dispose deletes. Instrument,
 * sub-patch and percussion edits change only the in-memory _metaData until Save or SaveAs writes
 * it back. Source-file add and remove calls write to the archive right away through
 * ZipWithEncrpytion. GetIdbFileV2 turns the metadata into patch objects that point back to this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using System.IO;
using Ionic.Zip;
using Quaneno.Audio.Idb2.MetaData;
using Quaneno.Audio.Idb2.UpgradeUtility;
using Quaneno.Audio.Idb2.IdbVisitor;
using System.Xml.Serialization;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// Callers should Dispose each instance, because that is the only path to CleanUp, which
    /// removes the temporary working folder.
    /// </summary>
    public class InstrumentDataBase : IDisposable
    {
        /// <summary>
        /// Temporary folder created by New or Open; GetSourceFileExtractedPath and
        /// ExtractAllSourceFiles extract archive contents here.
        /// </summary>
        private string _idbWorkingFolder;
        //Target Version
        static SerializableVersion CurrentVersion = new SerializableVersion(1, 3); //current version of the app compatible w/

        /// <summary>
        /// Called by AddWaveSourceFile with the name of a source file that is already listed;
        /// returning true replaces the listed file and returning false keeps it and skips the add.
        /// </summary>
        public delegate bool IsToReplaceExsitFile(string fileName);

        #region Constructor and Destructor
        /// <summary>
        /// Open or New an Idb file.
        /// </summary>
        /// <param name="filePath">File Path to Save this Idb</param>
        [Obsolete("Use Initial with tool Version")]
        public InstrumentDataBase(string filePath)
        {
            IdbFilePath = filePath;
            if (File.Exists(filePath))
            {
                Open();
            }
            else
            {
                New();
            }
        }

        public InstrumentDataBase(string filePath, string toolName, Version toolVersion)
        {
            IdbFilePath = filePath;
            if (File.Exists(filePath))
            {
                Open();
            }
            else
            {
                New();
            }

            // Overwrites the tool fields even for an opened file, so the next save records the
            // tool that saved it, not the one that created it.
            _metaData.ToolName = toolName;
            // Only major and minor are kept, e.g. tool version 2.5.1 is stored as 2.5.
            _metaData.ToolVersion = new SerializableVersion(toolVersion.Major, toolVersion.Minor);
        }

        /// <summary>
        /// Reads only the metadata and creates no working folder; returns true when the file's
        /// major.minor is below CurrentVersion (1.3), e.g. 1.2 gives true and 1.3 or 1.4 gives
        /// false.
        /// </summary>
        public static bool CheckUpgradeIdb(string filePath)
        {
            var idbMetaData = IdbXmlFileReader.Read(filePath);
            var version = new Version(idbMetaData.Version.Major, idbMetaData.Version.Minor);
            var cuVersion = new Version(CurrentVersion.Major, CurrentVersion.Minor);
            return version < cuVersion;
        }

        /// <summary>
        /// The finalizer does nothing, so the working folder is left on disk unless Dispose runs.
        /// </summary>
        ~InstrumentDataBase()
        {
        }

        #endregion
        
        #region Public Functions, Properties
        /// <summary>
        /// Set by Open when the file's version is below CurrentVersion; New leaves it false.
        /// </summary>
        public bool IsUpgradeIdb  { get; set; }
        public string IdbFilePath { get; set; }
        private IdbMetaData _metaData;
        public void Dispose()
        {
            CleanUp();
        }
        
        public const String ExtensienName = "idb2";
        public const String FilterString  = "Instrument Database|*idb2";

        /// <summary>
        /// Returns the live list, so callers who add or remove here change the metadata directly;
        /// null only when _metaData is unset.
        /// </summary>
        public List<MetaData.Instrument> Instruments
        {
            get
            {
                return _metaData == null ? null : _metaData.InstrumentCollection.Instruments;
            }
        }
        public List<MetaData.Percussion> Percussions
        {
            get
            {
                return _metaData == null ? null : _metaData.PercussionCollection.Percussions;
            }
        }
        public List<MetaData.SourceFile> SourceFiles
        {
            get
            {
                // Builds a new list on each call, so adding to or removing from it does not change
                // the collection, though the elements are shared.
                return _metaData == null ? null : _metaData.SourceFileCollection.Select(x => x).ToList();
            }
        }
        #endregion

        #region Idb2 Serialization

        /// <summary>
        /// No file is written here; Save does nothing until a file exists at IdbFilePath.
        /// </summary>
        private void New()
        {
            _metaData = new IdbMetaData
                {
                    CreateTime = DateTime.Now,
                    Version = CurrentVersion,
                };
            _idbWorkingFolder = UtilityMethod.CreateTempRandomFolder();
        }
        private void Open()
        {
            // The folder is created before the read, so it exists even if reading the metadata
            // throws.
            _idbWorkingFolder = UtilityMethod.CreateTempRandomFolder();
            _metaData = IdbXmlFileReader.Read(IdbFilePath);
            // The version check runs before the visitor and UpgradeHelper, so IsUpgradeIdb
            // reflects the version as it was stored in the file.
            IsUpgradeIdb = false;
            //Check compatibility for Idb1 & Idb2
            var version = new Version(_metaData.Version.Major, _metaData.Version.Minor);
            var cuVersion = new Version(CurrentVersion.Major, CurrentVersion.Minor);
            if (version < cuVersion)
                IsUpgradeIdb = true;
            var initialVisitor = new IdbInitialVisitor();
            // IdbIntialVisitor runs over the loaded tree before the upgrade step is applied.
            _metaData.Accept(initialVisitor);
            UpgradeHelper.Upgrade(_metaData, new Version(CurrentVersion.Major, CurrentVersion.Minor));
        }
        /// <summary>
        /// Save data to file path Idb Contains
        /// </summary>
        public void Save()
        {
            // Writes only when a file already exists at the current path; for a database that was
            // never written, nothing happens and no error is raised.
            if (File.Exists(IdbFilePath))
                SaveTo(IdbFilePath);
        }
        /// <summary>
        /// Save Idb data with new file Path
        /// </summary>
        /// <param name="filePath">New file path to save</param>
        public void SaveAs(string filePath)
        {
            // IdbFilePath is not changed, so later Save calls and source-file edits still target
            // the original file, not filePath.
            if (IdbFilePath == filePath)
            {   //Special condition to update current Idb file by SaveAs
                SaveTo(filePath);
            }
            else
            {
                // The existing archive is copied first so the stored source files come along, then
                // the metadata is written into the copy; File.Copy throws if the original file
                // does not exist.
                File.Copy(IdbFilePath, filePath, true);
                SaveTo(filePath);
            }
        }
        /// <summary>
        /// Perform save to file
        /// </summary>
        /// <param name="filePath"></param>
        private void SaveTo(string filePath)
        {
            _metaData.LastModifyTime = DateTime.Now;
            // Every save stamps the file with CurrentVersion, so an opened 1.2 file is written
            // back as 1.3.
            _metaData.Version = CurrentVersion;
            IdbXmlFileWriter.Write(filePath, _metaData);
            // The archive comment is built after the write so it carries the updated version and
            // modify time; both dates use the short date format.
            string comment = String.Format("FileVersion:{0}\nTool Name:{1}\nTool Version:{2}\nCreate Time:{3}\nLast Modify:{4}",
                _metaData.Version, _metaData.ToolName, _metaData.ToolVersion, _metaData.CreateTime.ToShortDateString(), _metaData.LastModifyTime.ToShortDateString());
            ZipWithEncrpytion.CommentFile(filePath, comment);
        }
        private void CleanUp()
        {
            //Clean Up working floader only, meta data will not be clear.
            if (Directory.Exists(_idbWorkingFolder))
            {
                // Any failure to delete is swallowed, so Dispose does not throw because of the
                // working folder.
                try
                {
                    Directory.Delete(_idbWorkingFolder, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Each instrument becomes one general patch with one PatchContent per sub-patch, and each
        /// percussion becomes one percussion patch; a sub-patch or percussion whose wave file is
        /// not in the source collection makes GetSourceFile throw and aborts the whole build.
        /// </summary>
        public IdbFileV2Format GetIdbFileV2()
        {
            var idb2File = new IdbFileV2Format();

            foreach (var instrument in _metaData.InstrumentCollection.Instruments)
            {
                // Names are made unique only among the sub-patches of the same instrument.
                var newIdbPatch = new PatchContentCollection();
                foreach (var subPatch in instrument.SubPatches)
                {
                    // Base name is instrument name plus base pitch; if "Piano_60" is already
                    // taken, the check below extends a second one to "Piano_60_1". Because the
                    // check is a substring test, a name such as "Piano_6" that is contained in
                    // "Piano_60" is also extended.
                    var patchName = instrument.Name + "_" + subPatch.BasePitch;
                    // Check the setting PatchName is unique in current Idb2
                    foreach (var pName in newIdbPatch)
                    {
                        while (pName.Name.Contains(patchName)) patchName += "_1";
                    }
                    var patch = new PatchContent(patchName);
                    var strFilename = subPatch.WaveSourceFileName;
                    // The head sample uses the wave file name as both its name and its file.
                    patch.AdPatch = new PatchSample(strFilename, strFilename);
                    patch.AdPatchQulity = subPatch.HeadAudioSourceEncodeMode;
                    patch.SampleRate = GetSourceFile(subPatch.WaveSourceFileName).SampleRate;
                    patch.PatchBase = subPatch;
                    patch.IDB = this;
                    // A tail sample is added only for looping sub-patches, and it reads the same
                    // wave file as the head.
                    if (subPatch.HasLoop)
                    {
                        var tfilename = subPatch.WaveSourceFileName;
                        patch.SrPatch = new PatchSample(subPatch.WaveSourceFileName,
                                                                      tfilename);
                        patch.SrPatchQulity = subPatch.TailAudioSourceEncodeMode;
                    }
                    patch.BasePitch = subPatch.BasePitch;
                    patch.MinPitch = subPatch.MinPitch;
                    patch.MaxPitch = subPatch.MaxPitch;
                    patch.IdbFilePath = IdbFilePath;

                    newIdbPatch.Add(patch);
                }
                var generalPatch = new IdbFileV2Patch(instrument.Number, instrument.Name, newIdbPatch, false);
                idb2File.GeneralPatches.Add(generalPatch);
            }

            foreach (var percussion in _metaData.PercussionCollection.Percussions)
            {
                // Percussions get "_AD" and "_SR" sample names, use their number as base pitch and
                // set no min or max pitch.
                var patch = new PatchContent(percussion.Name);
                patch.IdbFilePath = IdbFilePath;
                patch.AdPatch = new PatchSample(percussion.Name + "_AD", percussion.WaveSourceFileName);
                patch.AdPatchQulity = percussion.HeadAudioSourceEncodeMode;
                patch.SampleRate = GetSourceFile(percussion.WaveSourceFileName).SampleRate;
                patch.IDB = this;
                patch.PatchBase = percussion;
                patch.BasePitch = percussion.Number;
                if (percussion.HasLoop)
                {
                    patch.SrPatch = new PatchSample(percussion.Name + "_SR", percussion.WaveSourceFileName);
                    patch.SrPatchQulity = percussion.TailAudioSourceEncodeMode;
                }
                var percussionPatch = new IdbFileV2Patch(percussion.Number, percussion.Name, patch, true);
                idb2File.PercussionPatches.Add(percussionPatch);
            }
            return idb2File;
        }
        #endregion

        #region Idb2 Edit
        /// <summary>
        /// Returns null when no instrument has that number.
        /// </summary>
        public MetaData.Instrument GetInstrument(int instrumentNumber)
        {
            return _metaData.InstrumentCollection.Instruments.Find(x => x.Number == instrumentNumber);
        }

        #region Percussion

        public void RemovePercussionPatch(int patchId)
        {
            // Removes only the first percussion with that number; an unknown number is a no-op.
            var removePatch = _metaData.PercussionCollection.Percussions.Find(x => x.Number == patchId);
            if (removePatch == null) return;
            _metaData.PercussionCollection.Percussions.Remove(removePatch);
        }
        
       # endregion
        #region SourceFile

        public void AddWaveSourceFile(string wavFile, IsToReplaceExsitFile isToReplaceExsitFile)
        {
            // Replacing calls RemoveSourceFile, which throws if the old file is still referenced
            // by a sub-patch or percussion, so the add then stops.
            var wavSourceFile = MetaData.WavSourceFile.ReadAudioFile(wavFile);
            if (_metaData.SourceFileCollection.Any(x => x.FileName == wavSourceFile.FileName))
            {
                if (isToReplaceExsitFile(wavSourceFile.FileName))
                    RemoveSourceFile(wavSourceFile.FileName);
                else
                    return;
            }
            _metaData.SourceFileCollection.Add(wavSourceFile);

            // The wave file is written into the archive at once, not at the next Save.
            ZipWithEncrpytion.ZipSingleFile(wavFile, IdbFilePath);
        }
        public void SaveAllWaveSourceFiles(List<String> wavFiles)
        {
            // Replaces the whole source list without checking references, so existing sub-patches
            // and percussions may name files that are no longer listed.
            _metaData.SourceFileCollection.Clear();
            foreach(var file in wavFiles)
            {
                var wavSourceFile = MetaData.WavSourceFile.ReadAudioFile(file);
                _metaData.SourceFileCollection.Add(wavSourceFile);
            }

            ZipWithEncrpytion.ZipFiles(wavFiles.ToArray(), IdbFilePath);
        }
        /// <summary>
        /// Returns the entry only when it may be removed: throws InstanceNotFoundException for an
        /// unknown name and a plain Exception when any sub-patch or percussion still uses it.
        /// </summary>
        public MetaData.SourceFile CheckSourceFileIsUsed(string fileName)
        {
            var sourceFile = _metaData.SourceFileCollection.Find(x => x.FileName == fileName);
            if (sourceFile == null) throw new InstanceNotFoundException();

            if (IsSourceUsed(fileName)) throw new Exception(fileName + " still be used");

            return sourceFile;
        }
        /// <summary>
        /// Touches metadata only; the archive entry stays and no usage check is made.
        /// </summary>
        public void RemoveSourceFileFromMetaData(MetaData.SourceFile sourceFile)
        {
            _metaData.SourceFileCollection.Remove(sourceFile);
        }
        public void RemoveSourceFile(string fileName)
        {
            // The archive entry is removed before the metadata entry, so if the archive call
            // throws, the metadata still lists the file.
            var sourceFile = CheckSourceFileIsUsed(fileName);
            ZipWithEncrpytion.RemoveFile(sourceFile.FileName, IdbFilePath);
            _metaData.SourceFileCollection.Remove(sourceFile);
        }
        /// <summary>
        /// Compares names exactly against every sub-patch of every instrument and against every
        /// percussion.
        /// </summary>
        public bool IsSourceUsed(string sourceFileName)
        {
            foreach (var instrument in _metaData.InstrumentCollection.Instruments)
                if (instrument.SubPatches.Any(x => x.WaveSourceFileName == sourceFileName)) return true;
            if (_metaData.PercussionCollection.Percussions.Any(x => x.WaveSourceFileName == sourceFileName)) return true;
            return false;
        }
        public MetaData.WavSourceFile GetSourceFile(string fileName)
        {
            // The "as" cast also yields null for an entry that is not a WavSourceFile, so such
            // entries throw like missing ones.
            var result = _metaData.SourceFileCollection.Find(x => x.FileName == fileName) as MetaData.WavSourceFile;
            if (result == null) throw new InstanceNotFoundException();
            return result;
        }

        /// <summary>
        /// The extracted path is cached on the source entry; the file is extracted again when no
        /// path is cached or when the cached file has been deleted from disk.
        /// </summary>
        public string GetSourceFileExtractedPath(string fileName)
        {
            var result = _metaData.SourceFileCollection.Find(x => x.FileName == fileName);
            if (result == null) throw new InstanceNotFoundException();

            // The Source file will Extract only the first time, no need to do that next time
            if (string.IsNullOrEmpty(result.FilePathAfterExtract))
            {
                ZipWithEncrpytion.ExtractSingleFile(fileName, IdbFilePath, _idbWorkingFolder);
                result.FilePathAfterExtract = Path.Combine(_idbWorkingFolder, fileName);
            }
            else if (!File.Exists(result.FilePathAfterExtract))
            {
                ZipWithEncrpytion.ExtractSingleFile(fileName, IdbFilePath, _idbWorkingFolder);
                result.FilePathAfterExtract = Path.Combine(_idbWorkingFolder, fileName);
            }

            // File Still not exsit?
            if (!File.Exists(result.FilePathAfterExtract)) throw new Exception("Extract failed");

            return result.FilePathAfterExtract;
        }

        public List<MetaData.WavSourceFile> GetWavSourceFileCollection()
        {
            // Keeps only WavSourceFile entries, in a new list.
            return _metaData.SourceFileCollection.OfType<MetaData.WavSourceFile>().Select(x => x).ToList();
        }
        
        /// <summary>
        /// Extracts the whole archive into the working folder and returns that folder; on failure
        /// callers get a plain Exception carrying only the original message.
        /// </summary>
        public string ExtractAllSourceFiles()
        {
            var extractPath = String.Empty;
            try
            {
                ZipWithEncrpytion.ExtractAllFiles(IdbFilePath, _idbWorkingFolder);
                extractPath = _idbWorkingFolder;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return extractPath;
        }

        #endregion
        #region Instrument
        /// <summary>
        /// A new instrument has the files spread over the full pitch range; an existing one has its
        /// sub-patches sorted by MinPitch and the highest one passed with isInsertToTheFront false,
        /// so the new files are placed after it.
        /// </summary>
        public void AddWaveFilesToInstrument(IEnumerable<MetaData.WavSourceFile> waveSourceFiles, int instrumentNumber)
        {
            var targetInstrument = _metaData.InstrumentCollection.Instruments.Find(x => x.Number == instrumentNumber);

            if (targetInstrument == null)
            {
                AddSubPatchIfInstrumentNotExsit(waveSourceFiles, instrumentNumber);
            }
            else
            {
                targetInstrument.SubPatches.Sort((a, b) => a.MinPitch.CompareTo(b.MinPitch));
                InsertSubPatchToTheFront(waveSourceFiles, instrumentNumber, targetInstrument.SubPatches.Last(), false);


            }
            // Looked up again because AddSubPatchIfInstrumentNotExsit may have just created the
            // instrument; an empty file list for a new instrument throws DivideByZeroException
            // before this point.
            targetInstrument = _metaData.InstrumentCollection.Instruments.Find(x => x.Number == instrumentNumber);
            targetInstrument.CreateSubPatchesRelation();

        }



        /// <summary>
        /// Each new file gets a single-pitch sub-patch; the first file takes the highest slot and
        /// each next one is one pitch lower.
        /// </summary>
        public void InsertSubPatchToTheFront(IEnumerable<MetaData.WavSourceFile> waveSourceFiles, int instrumentNumber, MetaData.SubPatch subPatch, bool isInsertToTheFront)
        {
            int insertStartingPitch;
            var instrument = _metaData.InstrumentCollection.Instruments.Find(x => x.Number == instrumentNumber);
            if (instrument == null) return;

            //ToList
            var sourcefiles = waveSourceFiles.ToList();
            // The number of pitches needed equals the number of files, one per sub-patch.
            var spanPitch = sourcefiles.Count;
            //Overflow
            if (spanPitch + instrument.SubPatches.Count > Constants.NY7MaxSubPatchesNumber) ThrowNotValide();
            
            // Links are built first so the PreSubPatch and NextSubPatch values below are current.
            instrument.CreateSubPatchesRelation();
            
            if (!isInsertToTheFront)
                subPatch = subPatch.NextSubPatch;

            if (subPatch != null)
            {
                // Free room below the target: down to NY7MinPitch when it is first, otherwise the
                // gap after the previous one, e.g. previous MaxPitch 50 and MinPitch 55 leave 54,
                // 53, 52 and 51, which is 4 pitches.
                var availableRangeOfPitch =
                       subPatch.PreSubPatch == null
                           ? Math.Abs(subPatch.MinPitch - Constants.NY7MinPitch)
                           : Math.Abs(subPatch.PreSubPatch.MaxPitch - subPatch.MinPitch) - 1;
                // What is left after the free gap is taken from the previous sub-patch first, and
                // then by raising the target's MinPitch.
                spanPitch -= availableRangeOfPitch;
                if (subPatch.PreSubPatch != null)
                    spanPitch = subPatch.PreSubPatch.DecreaseMaxPitch(spanPitch);
                subPatch.IncreaseMinPitch(spanPitch);
                // Insertion starts just below the adjusted target, e.g. MinPitch 55 gives slots
                // 54, 53, 52 for three files.
                insertStartingPitch = subPatch.MinPitch - 1;
            }
            else
            {
                // Relies on list order for the end sub-patch; AddWaveFilesToInstrument sorts by
                // MinPitch before calling.
                var subPatchEnd = instrument.SubPatches.Last();
                var availableRangeOfPitch = Math.Abs(subPatchEnd.MaxPitch - Constants.NY7MaxPitch);
                spanPitch -= availableRangeOfPitch;
                subPatchEnd.DecreaseMaxPitch(spanPitch);
                // With no sub-patch after the insertion point, the new files fill downward from
                // NY7MaxPitch after the last sub-patch's top has been lowered by the shortfall.
                insertStartingPitch = Constants.NY7MaxPitch;
            }

            sourcefiles.ForEach(x =>
                {
                    var sp = MetaData.SubPatch.CreateFromSourceFile(x, insertStartingPitch, insertStartingPitch);
                    instrument.SubPatches.Add(sp);
                    insertStartingPitch--;
                });
            // Rebuilt because new sub-patches were added at the end of the list, so list order no
            // longer matches pitch order.
            instrument.CreateSubPatchesRelation();
        }


        private void AddSubPatchIfInstrumentNotExsit(IEnumerable<MetaData.WavSourceFile> waveSourceFiles, int instrumentNumber)
        {
            var waveFiles = waveSourceFiles.ToList();
            //Two much sourceFile to Add
            if (waveFiles.Count() > Constants.NY7MaxSubPatchesNumber)
                ThrowNotValide();

            // Sorting by base pitch gives the lowest-pitched file the lowest range.
            waveFiles.Sort((a, b) => a.BasePitch.CompareTo(b.BasePitch));

            var startingPitch = Constants.NY7MinPitch;
            // Even split with the remainder going to the last file, e.g. if the pitch count were
            // 100 and there were 3 files, the ranges would be 33, 33 and 34 pitches wide.
            var spanPitch = Constants.NY7PitchNumber / waveFiles.Count();
            var taillingSpanPitch = Constants.NY7PitchNumber % waveFiles.Count() + spanPitch;

            for (var i = 0; i < waveFiles.Count(); i++)
            {
                var subPatch = MetaData.SubPatch.CreateFromSourceFile(waveFiles[i], startingPitch, startingPitch + spanPitch - 1);
                if (i == waveFiles.Count() - 1)
                    subPatch.MaxPitch = startingPitch + taillingSpanPitch - 1;
                startingPitch += spanPitch;
                // The first call creates the instrument, later calls append to it; links are
                // rebuilt later by AddWaveFilesToInstrument.
                AddInstrumentSubPatch(subPatch, instrumentNumber);
            }
        }

        private void ThrowNotValide()
        {
            throw new Exception("The maximum number of sub-Patch is " + Constants.NY7MaxSubPatchesNumber);
        }

        /// <summary>
        /// Neither pitch overlap nor sub-patch links are checked or rebuilt here; callers must call
        /// CreateSubPatchesRelation afterwards.
        /// </summary>
        public void AddInstrumentSubPatch(MetaData.SubPatch subPatch, int instrumentNumber)
        {
            var instrument = _metaData.InstrumentCollection.Instruments.Find(x => x.Number == instrumentNumber);

            if (instrument == null)
            {
                var toAddInstrument = new MetaData.Instrument
                    {
                        Number = instrumentNumber,
                        Name = Constants.InstrumentPatchNames[instrumentNumber]
                    };
                toAddInstrument.SubPatches.Add(subPatch);
                _metaData.InstrumentCollection.Instruments.Add(toAddInstrument);
            }
            else
            {
                instrument.SubPatches.Add(subPatch);
            }
        }
        public void RemoveSubPatch(int subPatchId)
        {
            foreach (var instrument in _metaData.InstrumentCollection.Instruments)
            {
                var toRemove = instrument.SubPatches.Find(x => x.Id == subPatchId);
                // Find gives null when this instrument has no such Id, Remove(null) returns false,
                // and the search moves on.
                if (!instrument.SubPatches.Remove(toRemove)) continue;
                // An instrument left with no sub-patches is dropped; the return below ends the
                // foreach at once, since going on after changing the list would make the
                // enumerator throw.
                if (instrument.SubPatches.Count == 0) _metaData.InstrumentCollection.Instruments.Remove(instrument);
                instrument.CreateSubPatchesRelation();
                return;
            }
        }

        /// <summary>
        /// patchId is the instrument number; only the first sub-patch whose MinPitch matches
        /// exactly is removed.
        /// </summary>
        public void RemoveSubPatchbyMinPitch(int patchId, int subPatchMinPitch)
        {
            foreach (var instrument in _metaData.InstrumentCollection.Instruments)
            {

                if (instrument.Number == patchId)
                {
                    var toRemove = instrument.SubPatches.Find(x => x.MinPitch == subPatchMinPitch);
                    if (!instrument.SubPatches.Remove(toRemove)) continue;
                    if (instrument.SubPatches.Count == 0) _metaData.InstrumentCollection.Instruments.Remove(instrument);
                    instrument.CreateSubPatchesRelation();
                    return;
                }
            }
        }
        #endregion
 
        public void AddWaveFileToPercussion(string waveFileName, int percussionNumber)
        {
            var wavSourceFile = _metaData.SourceFileCollection.Find(x => x.FileName == waveFileName) as MetaData.WavSourceFile;
            // Silently does nothing for an unknown or non-wave source; otherwise every percussion
            // with that number is removed first, so this path leaves exactly one per number.
            if (wavSourceFile == null) return;

            // Clear the Percussion existing one
            _metaData.PercussionCollection.Percussions.RemoveAll(x => x.Number == percussionNumber);

            var percussion = MetaData.Percussion.CreateFromWavSourceFile(wavSourceFile, percussionNumber);
            AddPercussion(percussion);           
        }

        public void AddPercussion(MetaData.Percussion percussion)
        {
            // No duplicate check, so direct callers can add a second percussion with a number
            // already in use.
            _metaData.PercussionCollection.Percussions.Add(percussion);
        }
        public MetaData.Percussion GetPercussion(int percussionNumber)
        {
            // Returns null when absent.
            return _metaData.PercussionCollection.Percussions.Find(x => x.Number == percussionNumber);
        }

        public PercussionCollection GetPercussionCollection()
        {
            // Returns the live collection, so changes made through it edit the metadata directly.
            return _metaData.PercussionCollection;
        }
        #endregion

        #region For Idb zip tree demo

        public void PrintDebugIdbTree()
        {
            // Runs DebugVisitor over the whole metadata tree.
            var visitor = new DebugVisitor();
            _metaData.Accept(visitor);
        }
        #endregion

        /// <summary>
        /// Return if Instrument element contains this subpatch
        /// </summary>
        /// <param name="subPatch"></param>
        /// <returns></returns>
        public bool Contains(MetaData.SubPatch subPatch)
        {
            // Uses List.Contains across every instrument, so the match follows SubPatch equality,
            // not the Id or the pitch range.
            foreach (var instrument in _metaData.InstrumentCollection.Instruments)
                if (instrument.SubPatches.Contains(subPatch)) return true;
            return false;
        }

    }
}
