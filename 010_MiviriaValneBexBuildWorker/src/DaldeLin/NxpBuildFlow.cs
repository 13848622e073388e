/*
 * Builds and cleans C projects for bodies whose name contains "nxp" by generating a makefile and
 * running external make, size, objcopy and gcc-version processes. CheckBuildFiles copies the
 * makefile inputs from the build job into the string fields, and GenerateMakefile turns those
 * fields into the makefile that both Clean and BuildProcess use. BuildProcess runs make, stops if
 * HandleError counted any parsed error, checks the ELF against the ROM size, packs the raw image
 * into a .bin and renames the ELF to .dbg. CalculateElfSize must run before packing because it
 * sets _maskRom, whose Id is passed to the packer.
 */
using System;
using System.IO;
using Miviria.Core;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Bin;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.Configure.Core;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.QFile;


namespace Miviria.ValneBex.BuildWorker.DaldeLin
{
    internal class NxpBuildFlow : AbstractBuildFlow
    {
        #region Fields

        /// <summary>
        /// Set by CalculateElfSize from the body name; BuildProcess reads its Id when packing, so
        /// it is null until a size check has run.
        /// </summary>
        private IMicronMaskRom _maskRom;

        /// <summary>
        /// Makefile inputs copied from build job properties by CheckBuildFiles and handed to the
        /// makefile generator; _cFiles is also the '|'-separated list that ParsingMessage searches
        /// to widen a reported file name.
        /// </summary>
        private string _objPath;
        private string _ldPath;
        private string _incPath;
        private string _depFiles;
        private string _objFiles;
        private string _libFiles;
        private string _libPath;
        private string _ldScript;
        private string _cFlags;
        private string _ldFlags;
        private string _cFiles;
        private string _removeIncFiles;
        /// <summary>
        /// Number of parsed make errors in the current build; reset before make starts and raised
        /// only by HandleError after a message parses.
        /// </summary>
        private int _curErrorNum;
        #endregion

        #region Constructors and destructor

        public NxpBuildFlow(BuildJob buildJob, ILogger messageLogger)
            : base(buildJob, messageLogger)
        {
        }

        #endregion

        #region Implements AbstractBuildFlow

        /// <summary>
        /// Needs the project info and a freshly generated makefile, because the clean is done by a
        /// process run in ProjectPath; the makefile is built from whatever the fields filled by
        /// CheckBuildFiles hold.
        /// </summary>
        public override bool Clean()
        {
            if (!GetProjectInfo())
            {
                return false;
            }
            if(!GenerateMakefile())
            {
                return false;
            }
            var cleanProcess = new CleanProcess(ProjectPath) { MessageDump = ShowNormalMessage };
            cleanProcess.Start();
            // Returns true once the clean process has been started; its output only reaches
            // ShowNormalMessage.
            return true;
        }

        /// <summary>
        /// All twelve properties must exist, even if empty; the first missing key fails the check
        /// without a message, and fields read before it keep their new values.
        /// </summary>
        protected override bool CheckBuildFiles()
        {
            if (!CurrentBuildJob.Properties.TryGetValue("ObjectPath", out _objPath))
            {
                return false;
            }

            if (!CurrentBuildJob.Properties.TryGetValue("LinkerPath", out _ldPath))
            {
                return false;
            }

            if (!CurrentBuildJob.Properties.TryGetValue("IncludePath", out _incPath))
            {
                return false;
            }

            if (!CurrentBuildJob.Properties.TryGetValue("DependencyFiles", out _depFiles))
            {
                return false;
            }
            if (!CurrentBuildJob.Properties.TryGetValue("LibraryFiles", out _libFiles))
            {
                return false;
            }
            if (!CurrentBuildJob.Properties.TryGetValue("LibraryPath", out _libPath))
            {
                return false;
            }
            if (!CurrentBuildJob.Properties.TryGetValue("LinkerScript", out _ldScript))
            {
                return false;
            }
            if (!CurrentBuildJob.Properties.TryGetValue("CFlags", out _cFlags))
            {
                return false;
            }
            if (!CurrentBuildJob.Properties.TryGetValue("LinkerFlags", out _ldFlags))
            {
                return false;
            }
            if (!CurrentBuildJob.Properties.TryGetValue("ObjectFiles", out _objFiles))
            {
                return false;
            }
            if (!CurrentBuildJob.Properties.TryGetValue("CFiles", out _cFiles))
            {
                return false;
            }
            if (!CurrentBuildJob.Properties.TryGetValue("RemoveIncFiles", out _removeIncFiles))
            {
                return false;
            }
            return true;
        }

        protected override bool BuildProcess()
        {
            // The makefile is regenerated on each build so it matches the current field values.
            if(!GenerateMakefile())
            {
                return false;
            }
            // Reset before make so errors from an earlier build do not fail this one.
            _curErrorNum = 0;
            var makeProcess = new MakeProcess(ProjectPath);
            makeProcess.HandleError = HandleError;
            makeProcess.HandleWarning = HandleWarning;
            makeProcess.MessageDump = ShowNormalMessage;
            makeProcess.Start();
            // Only errors that HandleError could parse are counted, so make output it cannot split
            // lets the build go on.
            if (_curErrorNum > 0)
            {
                return false;
            }
            // Must come before packing: it fills _maskRom and stops builds whose program plus data
            // size is over the ROM size.
            if (!CalculateElfSize())
            {
                return false;
            }
            var rawData = GetRawData();
            if (rawData == null || rawData.Length == 0)
            {
                ShowNormalMessage("Get raw data failed.");
                return false;
            }
            var version = GetToolChainVersion();
            BinPath = string.Format("{0}\\{1}.bin", ProjectPath, ProjectName);
            // The product name comes from the Quaneno product attribute on the entry assembly, or
            // on the calling assembly when there is no entry assembly.
            var packer = new BinfilePacker(((QuanenoProductNameAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly(), typeof(QuanenoProductNameAttribute))).ProductName, _maskRom.Id, ClientName, version);
            packer.Pack(rawData, BinPath, null);
            var elfPath = string.Format("{0}\\{1}.elf", ProjectPath, ProjectName);
            var dbgPath = Path.ChangeExtension(elfPath, ".dbg");
            // Any old .dbg is deleted first because File.Move throws when the target exists, while
            // File.Delete does nothing for a missing file; for project Demo, Demo.elf becomes
            // Demo.dbg.
            File.Delete(dbgPath);
            File.Move(elfPath, dbgPath);
            return true;
        }
        /// <summary>
        /// A warning that fails to parse is shown as an error with line -1, but neither case
        /// changes _curErrorNum.
        /// </summary>
        private void HandleWarning(string s)
        {
            string fileName, line, description;
            ParsingMessage(s, out fileName, out line, out description);
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(line) || string.IsNullOrEmpty(description))
            {
                ShowErrorMessage(string.Empty, "-1", string.Empty, "Parsing error message failed.");
                return;
            }
            ShowWarningMessage(fileName, line, string.Empty, description);
        }
        /// <summary>
        /// A parsed error is shown and counted; an unparsed one is shown as a parse-failure error
        /// and not counted, so it cannot fail the build by itself.
        /// </summary>
        private void HandleError(string s)
        {
            string fileName, line, description;
            ParsingMessage(s, out fileName, out line, out description);
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(line) || string.IsNullOrEmpty(description))
            {
                ShowErrorMessage(string.Empty, "-1", string.Empty, "Parsing error message failed.");
                return;
            }
            ShowErrorMessage(fileName, line, string.Empty, description);
            _curErrorNum++;
        }
        /// <summary>
        /// Splits a gcc style message on ':'. With four or more parts and a one-letter drive as
        /// the first part, that part is skipped, so
        /// "C:\a.c:12: msg" gives file " \a.c", line "12" and text " msg". With fewer than three
        /// parts, all outputs stay empty.
        /// </summary>
        private void ParsingMessage(string message, out string fileName, out string line, out string description)
        {
            System.Diagnostics.Debug.WriteLine(message);
            fileName = string.Empty;
            line = string.Empty;
            description = string.Empty;
            var temp = message.Split(new[] { ':' });
            if(temp.Length < 3)
            {
                return;
            }
            int defaultIndex = 0;
            if( temp.Length >= 4 && temp[0].Trim().Length == 1)
            {
                defaultIndex = 1;
            }
            fileName = temp[defaultIndex].Trim(new[] { ' ', '\t' });
            line = temp[defaultIndex + 1];
            description = temp[defaultIndex + 2];
            var comparedFileNames = _cFiles.Split(new[] {'|'});
            foreach (var comparedFileName in comparedFileNames)
            {
                if(comparedFileName.Contains(fileName))
                {
                    fileName = comparedFileName;
                    break;
                }
            }
        }
        /// <summary>
        /// Nothing to parse here; make output reaches HandleError and HandleWarning through the
        /// MakeProcess callbacks while make runs.
        /// </summary>
        protected override bool ErrorMessageParser(string errorMessage)
        {
            return true;
        }

        /// <summary>
        /// Returns true with no work, as messages are shown as soon as they are parsed.
        /// </summary>
        protected override bool ShowErrorMessageToPad()
        {
            return true;
        }

        /// <summary>
        /// ClientName must be present; it is later passed to the bin packer.
        /// </summary>
        protected override bool CheckBuildParameter()
        {
            string clientName;
            if (!CurrentBuildJob.Properties.TryGetValue("ClientName", out clientName))
            {
                ShowSetClientNameFailMsg();
                return false;
            }
            ClientName = clientName;
            return true;
        }

        #endregion
        #region Helper methods

        private bool GenerateMakefile()
        {
            // Maps the build job fields onto the generator's keys; LdFlags is added separately
            // because it depends on whether library files were given.
            var makefileGenerator = new MakefileGeneratorNxp
                                    {
                                        MakefileInfo =
                                            {
                                                {"ObjPath", _objPath},
                                                {"LdPath", _ldPath},
                                                {"IncPath", _incPath},
                                                {"DepFiles", _depFiles},
                                                {"ObjFiles", _objFiles},
                                                {"LdScript", _ldScript},
                                                {"CFlags", _cFlags},
                                                {"TargetName", ProjectName},
                                                {"ProjectDirectory", ProjectPath},
                                                {"LibPath", _libPath},
                                                {"LibFiles", _libFiles},
                                                {"RemoveIncFiles", _removeIncFiles},
                                            }
                                    };
            var ldFlags = _ldFlags;
            // With library files the linker flags gain a $(LIBS) reference, e.g. "-T x.ld" becomes
            // "-T x.ld $(LIBS)"; with none the flags pass through unchanged.
            if(!string.IsNullOrEmpty(_libFiles))
            {
                ldFlags += " $(LIBS)";
            }
            makefileGenerator.MakefileInfo.Add("LdFlags", ldFlags);
            if(!makefileGenerator.Generate())
            {
                return false;
            }
            return true;
        }

        private bool CalculateElfSize()
        {
            // The size tool runs on {ProjectName}.elf in ProjectPath; a non-zero exit code fails
            // the check.
            var elfSizeProcess = new ElfSizeProcess(ProjectPath, string.Format("{0}.elf", ProjectName));
            var exitCode = elfSizeProcess.Start();
            if (exitCode != 0)
            {
                // This text has no ':', so ParsingMessage yields one part and HandleError shows
                // "Parsing error message failed." instead, without counting an error.
                HandleError("parse elf size fail");
                return false;
            }
            _maskRom = (IMicronMaskRom)MaskRomManager.GetBody(BodyName);
            // ProgramSize plus DataSize is compared with RomSizeInWord; e.g. 3000 + 200 against
            // 4096 passes, while 4000 + 200 fails.
            if(elfSizeProcess.ProgramSize + elfSizeProcess.DataSize > _maskRom.RomSizeInWord)
            {
                ShowNormalMessage("Over ROM size.");
                return false;
            }
            return true;
        }

        private BinfilePacker.ToolChainVersion GetToolChainVersion()
        {
            // Runs the gcc version query in ProjectPath and passes its four version parts to the
            // packer's version record.
            var gccVersion = new GccVersion(ProjectPath);
            gccVersion.Start();
            return new BinfilePacker.ToolChainVersion(gccVersion.Version1,gccVersion.Version2,gccVersion.Version3,gccVersion.Version4);
        }

        private byte[] GetRawData()
        {
            // objcopy writes the ELF's raw image to a temp file, which is read fully into memory
            // before the temp files are cleaned up; an empty result makes BuildProcess fail.
            var tempFilePath = TempFileManager.RequestTempFilePath("tmp");
            var objCopyProcess = new ObjCopyProcess(ProjectPath, string.Format("{0}.elf", ProjectName), tempFilePath);
            objCopyProcess.Start();
            var rawData = File.ReadAllBytes(tempFilePath);
            TempFileManager.Cleanup();
            return rawData;
        }
        #endregion
    }
}
