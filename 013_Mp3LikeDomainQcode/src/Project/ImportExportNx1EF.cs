/*
 * Imports, exports and validates script projects for one chip family, keeping the project's script
 * in an encrypted config file. Export first makes sure that file exists: it writes one of two
 * built-in template scripts when the tool is set to "default" or the file is missing or empty. It
 * then decrypts the file to a temporary copy and passes it to ExportFile, which queues edits from
 * the project options for each section and applies them in one ComplexReplace pass before saving.
 * Import does the reverse: it parses a chosen script, rebuilds the project directory from the
 * script's melody and voice sections, and stores the script text as the encrypted config. Parser
 * checks a script before import: its chip type, the sections it may not use, and whether the files
 * it names exist.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Refactor;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mp3Like.Domain.Qcode.Project.ExportQcData;
using System.Windows.Forms;

namespace Mp3Like.Domain.Qcode.Project
{
    /// <summary>
    /// Section names, the config path and ProjectDirectory are not declared in this class; every
    /// method here shares that one config file and project directory.
    /// </summary>
    public sealed class ImportExportNx1EF : AbstractImportExportQc
    {
        #region Public Method

        /// <summary>
        /// Any exception, whether from writing the template, encrypting, decrypting or exporting,
        /// becomes IsExport = false with no message passed to the caller.
        /// </summary>
        public override ExportProjectResult Export(ProjectConfig config, string filePath)
        {
            try
            {
                // This is the same config file that Import writes and encrypts, so Export always
                // starts from the last imported or default script.
                var configPath = GetConfigPath();

                var otpId = config.OtpId;

                // The template is rewritten in two cases. The first is when the tool's project
                // path for this family is the word "default" in any letter case, which replaces
                // even an existing custom config. The second is when no usable config exists,
                // because the file is missing or empty.
                if (
                    string.Compare(config.ToolConfig.ProjectFilePath[NyChipFamily.Nx1EF], "default", StringComparison.OrdinalIgnoreCase) == 0
                    || !File.Exists(configPath)
                    || IsEmptyFile(configPath))
                {
                    
                    // OTP ids that IsNx11FS accepts get the smaller five-key template; every other
                    // id gets the general eight-key template.
                    if (ChipUtils.IsNx11FS(otpId))
                    {
                        WriteNX11FSDefaultFile(configPath);
                    }
                    else
                    {
                        WriteDefaultFile(configPath);
                    }
                    // The stored config is always encrypted, so a fresh template is encrypted at
                    // once; the decrypt step below then works the same whether the file was just
                    // written or already existed.
                    FileUtility.EncryptFile(configPath);
                }


                string decryptFilePathConfigPath;
                // DecryptFile gives back the path of a plain-text copy. ExportFile reads that copy
                // and deletes it when done, so the stored config itself stays encrypted.
                FileUtility.DecryptFile(configPath, out decryptFilePathConfigPath);

                return ExportFile(config, decryptFilePathConfigPath, filePath);


            }
            catch (Exception ex)
            {
                var m = ex.Message;
                // On failure ResourcePath is left unset, so callers must check IsExport before
                // using it.
                return new ExportProjectResult() { IsExport = false };
            }
        }

        /// <summary>
        /// Returns true only when every step completes, including the final encryption; any
        /// exception gives false, and steps already done, such as deleting the project directory,
        /// stay done.
        /// </summary>
        public override bool Import(string filePath)
        {
            try
            {
                // Import writes the same config path that Export later decrypts.
                var projectPath = GetConfigPath();

                var projectDirectoryPath = ProjectDirectory;
                // The project directory is deleted and recreated below, so an empty path is
                // treated as an error before anything is touched.
                if (string.IsNullOrEmpty(projectDirectoryPath))
                {
                    throw new NullReferenceException("Project Directory path is not exist");
                }

                // The literal "default", in any case, resets the project: the config becomes the
                // general template, and the project directory is removed and not recreated.
                if (string.Compare(filePath, "default", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    WriteDefaultFile(projectPath);
                    DirectoryUtils.DeleteDirectory(projectDirectoryPath);
                }
                else
                {
                    // Parsing happens before the old directory is deleted, so if loading or
                    // parsing throws, the existing project is still intact.
                    var textDocument = this.GetTextEditorDocument(filePath);
                    var unit = ParseDocument(textDocument);

                    // Old contents are removed so that the directory holds only what this import
                    // copies in from the melody and voice sections.
                    if (Directory.Exists(projectDirectoryPath))
                    {
                        DirectoryUtils.DeleteDirectory(projectDirectoryPath);
                    }
                    DirectoryUtils.CreateDirectory(projectDirectoryPath);

                    //si.Melody Database
                    ImportSectionSourceFile(filePath, MelodyDatabaseSectionName, projectDirectoryPath, unit);

                    //sii. Voice File Section
                    ImportSectionSourceFile(filePath, VoiceFileSectionName, projectDirectoryPath, unit);

                    //projectarcodes Copy
                    using (var sw = new StreamWriter(projectPath, false))
                    {
                        // The script text is stored exactly as loaded, so relative paths inside it
                        // stay relative in the config.
                        sw.Write(textDocument.Text);
                    }
                }

                // Both branches leave a plain-text script at projectPath, which is encrypted here
                // so that Export can decrypt it later.
                FileUtility.EncryptFile(projectPath);

                return true;
            }
            catch (Exception ex)
            {
                var m = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Validates a script before import and stops at the first failed check, putting a user
        /// message in errorMsg. The checks run in this order: chip type, VR section, Record
        /// section, SPI data (a SpiFlash section or a Memory label), melody files, then voice
        /// files. Relative file names in sections are resolved against the script's own directory.
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg)
        {
            // The family name is used only to fill the chip-type error message, both here and in
            // the catch block.
            var st = EnumUtils.GetString(NyChipFamily.Nx1EF);
            // Accepts chip type names made of N, X, one or more digits, F, then any word
            // characters, with N, X and F in either case. For example, "nx7f" and "NX12FA3" match,
            // while "NX7E" and "NXF" do not.
            var pattern = new Regex(@"^[Nn][Xx](\d+)[Ff](\w)*$");
            try
            {
                errorMsg = string.Empty;
                QCodeParser parser;
                var parserInformation = GetParserInformation(filePath, out parser);
                // A null parser result and a chip type outside the pattern both fail with the same
                // message.
                if (parserInformation == null || !pattern.IsMatch(parserInformation.CurrentChip.ChipType.ToString()))
                {
                    var format = MessageDictionary.GetMessage(14);
                    errorMsg = string.Format(format, st);
                    return false;
                }

                // If the compile unit is not this QCode type, unit is null: the VR and Record
                // checks then find nothing, and the SPI check below rejects the file.
                var unit = parser.CompileUnit as QCodeCodeCompilationUnit;
                CodeSection voiceSection = null;
                // Check VR section.
                if (unit != null)
                {
                    voiceSection = unit.Sections[VrSectionName];
                }
                // A VR section that exists but is empty is allowed; only statements inside it
                // reject the file. The Record check below follows the same rule.
                if (voiceSection != null && voiceSection.Statements.Count > 0)
                {
                    errorMsg = "VR Section does not support!";
                    return false;
                }
                
                // Check Record section.
                CodeSection recordSection = null;
                if (unit != null)
                {
                    recordSection = unit.Sections[RecordSectionName];
                }
                if (recordSection != null && recordSection.Statements.Count > 0)
                {
                    errorMsg = "Record Section does not support!";
                    return false;
                }
                
                // Check SpiFlash section
                if (unit == null)
                {
                    // A script that did not give a QCode compile unit is reported under the SPI
                    // project label, because its SPI data cannot be checked.
                    var format = MessageDictionary.GetMessage(15);
                    errorMsg = string.Format(format, "Spiprj");
                    return false;
                }

                // checkResult stays null while no SPI source has been checked. It becomes true
                // when every listed SpiFlash file exists and false at the first missing one, and
                // the Memory check below runs only while it is still null.
                bool? checkResult = null;
                CodeSection sfSection;
                if (unit.TryGetSection(SpiFlashSectionName, out sfSection) && sfSection != null && sfSection.Statements.Count > 0)
                {
                    foreach (var item in sfSection.Statements.OfType<CodeExpressionStatement>())
                    {
                        // Each statement's text is used as a file path. For a script in C:\p, the
                        // entry "a.bin" resolves to C:\p\a.bin, while a rooted entry is used as it
                        // is.
                        var itemPath = Path.IsPathRooted(item.ToString()) ?
                            item.ToString() : Path.Combine(Path.GetDirectoryName(filePath), item.ToString());
                        if (!File.Exists(itemPath))
                        {
                            checkResult = false; break;
                        }
                    }
                    // Reaching this line with null means every entry existed, so the SpiFlash
                    // section counts as a valid SPI source and the Memory branch is skipped.
                    checkResult = checkResult == null ? true : checkResult;
                    if (checkResult == false)
                    {
                        var format = MessageDictionary.GetMessage(15);
                        errorMsg = string.Format(format, "Spiprj");
                        return false;
                    }
                }
                CodeSection memSection;
                // Used only when the SpiFlash section gave no entries. The Memory section must
                // then hold at least one assignment named Spi0FileName, and every such assignment
                // must point to an existing file.
                if (checkResult == null && unit.TryGetSection(MemorySectionName, out memSection) && memSection != null && memSection.Statements.Count > 0)
                {
                    string spiLabelName = Spi0FileName;
                    var memoryAssignments = memSection.Statements.OfType<CodeVariableAssignStatement>();
                    bool hasSpiLabel = memoryAssignments.Any(i => i.Name == spiLabelName);
                    // With no matching label the loop below checks nothing and checkResult stays
                    // false, so the file is rejected.
                    if (!hasSpiLabel) { checkResult = false; }
                    foreach (var item in memoryAssignments)
                    {
                        if (item.Name != spiLabelName)
                        {
                            continue;
                        }
                        // The assigned value, not the label, is the path; it is resolved the same
                        // way as the SpiFlash entries.
                        var itemPath = Path.IsPathRooted(item.InitExpression.ToString()) ?
                            item.InitExpression.ToString() : Path.Combine(Path.GetDirectoryName(filePath), item.InitExpression.ToString());
                        if (!File.Exists(itemPath))
                        {
                            checkResult = false; break;
                        }
                    }
                    checkResult = checkResult == null ? true : checkResult;

                    if (checkResult == false)
                    {
                        var format = MessageDictionary.GetMessage(15);
                        errorMsg = string.Format(format, "Spiprj");
                        return false;
                    }
                }
                else if (checkResult != true)
                {
                    var format = MessageDictionary.GetMessage(15);
                    errorMsg = string.Format(format, "Spiprj");
                    return false;
                }

                // Check Melody Database Section.
                CodeSection melodySection = null;
                if (unit != null)
                {
                    melodySection = unit.Sections[MelodyDatabaseSectionName];
                }
                // Every expression statement must name an existing file. The message names only
                // the section, not which melody file is missing.
                if (melodySection != null && melodySection.Statements.Count > 0)
                {
                    var q = melodySection.Statements.OfType<CodeExpressionStatement>();

                    var check = true;
                    foreach (var item in q)
                    {
                        var itemPath = Path.IsPathRooted(item.ToString()) ?
                            item.ToString() : Path.Combine(Path.GetDirectoryName(filePath), item.ToString());
                        if (!File.Exists(itemPath))
                        {
                            check = false;
                            break;
                        }
                    }

                    if (!check)
                    {
                        var format = MessageDictionary.GetMessage(15);
                        errorMsg = string.Format(format, "Melody");
                        return false;
                    }
                }

                // Check Voice File Section.
                CodeSection voiceFileSection = null;
                if (unit != null)
                {
                    voiceFileSection = unit.Sections[VoiceFileSectionName];
                }
                if (voiceFileSection != null && voiceFileSection.Statements.Count > 0)
                {
                    var q = voiceFileSection.Statements.OfType<CodeExpressionStatement>();

                    var check = true;
                    // Unlike the melody check, this one records the missing file's name without
                    // its directory, so the message tells the user which voice file is absent.
                    var errorFileName = string.Empty;
                    foreach (var item in q)
                    {
                        var fileName = item.ToString();

                        var itemPath = Path.IsPathRooted(fileName) ?
                            fileName : Path.Combine(Path.GetDirectoryName(filePath), fileName);

                        if (!File.Exists(itemPath))
                        {
                            check = false;
                            errorFileName = Path.GetFileName(itemPath);
                            break;
                        }
                    }

                    if (!check)
                    {
                        var format = MessageDictionary.GetMessage(15);
                        errorMsg = string.Format(format, errorFileName);
                        return false;
                    }
                }

                // All checks passed, and errorMsg still holds the empty string set at the start.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while parsing or checking is reported with the chip-type message,
                // not with its own text.
                var m = ex.Message;
                var format = MessageDictionary.GetMessage(14);
                errorMsg = string.Format(format, st);
                return false;
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Turns the decrypted template into the export file at qcFilePath. Each Replace step
        /// inspects the parsed script and adds edits to replaceItems, and ComplexReplace then
        /// applies them all at once. The overrides in this class only queue items and do not edit
        /// the document themselves. resourcePath collects paths reported by the option, voice and
        /// melody steps and is returned even when the export fails.
        /// </summary>
        private ExportProjectResult ExportFile(ProjectConfig config, string decryptFilePath, string qcFilePath)
        {
            var resourcePath = new List<string>();
            var isExport = false;

            try
            {
                var replaceItems = new List<IComplexReplaceItem>();


                // qcInfo carries the parsed compile unit that the section steps inspect and the
                // editor documents that are edited and then saved.
                var qcInfo = this.GetQCodeInfo(decryptFilePath);

                var projectDirectoryPath = ProjectDirectory;
                // The export file's folder and the project directory are passed to the section
                // steps that deal with resource files.
                var directoryPath = Path.GetDirectoryName(qcFilePath);
                if (string.IsNullOrEmpty(projectDirectoryPath))
                {
                    throw new NullReferenceException("Project Directory path is not exist");
                }

                // Without a parsed QCode document no section edits are queued, so replaceItems
                // stays empty.
                if (qcInfo.QCodeTextEditorDocument != null)
                {
                    // Options Section
                    this.ReplaceOptionsSection(qcInfo, config, replaceItems, string.Empty, ref resourcePath, directoryPath, projectDirectoryPath);

                    // VoiceDatabaseSection
                    this.ReplaceVoiceDatabaseSection(qcInfo, config, replaceItems, ref resourcePath, directoryPath, projectDirectoryPath);

                    // MelodyDatabaseSection 
                    this.ReplaceMelodyDatabaseSection(qcInfo, config, replaceItems, ref resourcePath, directoryPath, projectDirectoryPath);

                    // SubroutineSection
                    this.ReplaceSubroutineSection(qcInfo, config, replaceItems);

                    // PathSection
                    this.ReplacePathSection(qcInfo, config, replaceItems);

                    // SpiFlash
                    this.ReplaceSpiFlashSection(qcInfo, config, replaceItems, projectDirectoryPath);
                    qcInfo.QCodeTextEditorDocument.UpdateView();
                }


                // Apply QCode Replace
                this.ComplexReplace(qcInfo.QCodeTextEditorDocument, replaceItems);

                // The export file is overwritten, not appended to, and is written as UTF-8.
                using (var sw = new StreamWriter(qcFilePath, false, Encoding.UTF8))
                {
                    sw.Write(qcInfo.TextEditorDocument.Text);
                }

                isExport = true;
            }
            catch (Exception ex)
            {
                var m = ex.Message;
                // The decrypted copy is deleted here on failure and again in finally, so the
                // plain-text copy does not outlast this call on either path.
                FileUtility.DeleteFile(decryptFilePath);
                isExport = false;
            }
            finally
            {
                FileUtility.DeleteFile(decryptFilePath);
            }

            return new ExportProjectResult() { IsExport = isExport, ResourcePath = resourcePath };
        }

        /// <summary>
        /// Sets the start-up volume in the Initial subroutine from the project option. Depending on
        /// what the script already has, it rewrites an existing Vol assignment, appends one to an
        /// existing Initial path, adds a whole Initial path to an existing Subroutine section, or
        /// adds a new Subroutine section at the end of the script.
        /// </summary>
        protected override void ReplaceSubroutineSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig,
            List<IComplexReplaceItem> replaceItems)
        {
            var info = qCodeInfo;
            var config = projectConfig;

            // This is null when the project option is of another type, and the volume then falls
            // back to 8 below.
            var nx1EFProjectOption = config.Option as Nx1EFProjectOption;

            CodeSection subroutineSection;

            if (FindSection(info.QCodeCodeCompilationUnit, SubroutineSectionName, out subroutineSection))
            {
                var appendItem = new List<CodeObject>();

                CodeStatement codeStatement;
                if (FindStatementInSectionByName(subroutineSection, InitialName, out codeStatement))
                {
                    var mainVolume = nx1EFProjectOption != null ? nx1EFProjectOption.MainVolume : 8;

                    // Vol is 2·MainVolume−1 with a floor of 2. MainVolume 8 gives "15", the value
                    // both templates already hold; 5 gives "9"; 1 or 0 gives "2". An odd result
                    // keeps Vol odd under the templates' two-step volume keys.
                    var volume = (mainVolume * 2 - 1) < 2 ? "2" : Convert.ToString(mainVolume * 2 - 1);

                    CodeStatement oldCodeStatements;

                    // Looks for a Vol assignment inside the Initial path; when found, it is
                    // replaced in place, so "Vol = 15" becomes "Vol = 9" for MainVolume 5.
                    if (FindVariablePrimitiveExpressionByName(codeStatement as CodePathStatement, VolName, out oldCodeStatements))
                    {
                        var newCodeStatements = CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(volume));

                        var replaceItem = new ReplaceCodeItem(info.QCodeTextEditorDocument, oldCodeStatements, newCodeStatements);

                        replaceItems.Add(replaceItem);
                    }
                    else
                    {
                        // Initial has no Vol: the new assignment is collected and added after the
                        // path's existing steps.
                        var codeVariableAssignStatement = CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(volume));

                        appendItem.Add(codeVariableAssignStatement);
                    }

                    // The list is empty here when a replacement was already queued, so nothing is
                    // appended.
                    if (appendItem.Count == 0)
                    {
                        return;
                    }

                    if (appendItem.Count != 2)
                    {
                        // The single Vol assignment is appended to the end of the existing Initial
                        // path.
                        var appendItems = new AppendPathCodeItem(info.QCodeTextEditorDocument, codeStatement, appendItem.ToArray());

                        replaceItems.Add(appendItems);
                    }
                    else
                    {
                        var insertItem = new InsertCodeAfterItem(info.QCodeTextEditorDocument, codeStatement, appendItem.ToArray());

                        replaceItems.Add(insertItem);
                    }

                }
                else
                {
                    // The Subroutine section exists but has no Initial entry, so a complete
                    // Initial path is generated from the info and config and appended to the
                    // section.
                    var path = CodeGenerator.CreatePathStatement(InitialName, GetNx1EFInitialCodeStatements(info, config).ToArray());
                    appendItem.Add(path);

                    var appendItems = new AppendCodeItem(info.QCodeTextEditorDocument, subroutineSection, appendItem.ToArray());

                    replaceItems.Add(appendItems);
                }
            }
            else
            {
                // No Subroutine section exists, so one is created holding only the generated
                // Initial path and inserted at the end of the script.
                var section = CodeGenerator.CreateSection(SubroutineSectionName);
                CodeStatement initialStatement = new CodePathStatement(InitialName, GetNx1EFInitialCodeStatements(info, config).ToArray());
                section.Statements.Add(initialStatement);

                var insertItem = new InsertCodeEndItem(info.QCodeTextEditorDocument, section);

                replaceItems.Add(insertItem);
            }
        }

        /// <summary>
        /// Makes the script's IcBody option match the chip chosen in the project. The OTP id is
        /// mapped to an IC type and then to that type's body name. The name replaces an existing
        /// IcBody option, is appended to an existing Option section, or goes into a new Option
        /// section added at the end of the script.
        /// </summary>
        protected override void ReplaceOptionsSection(
            QCodeInfo qCodeInfo,
            ProjectConfig projectConfig,
            List<IComplexReplaceItem> replaceItems,
            string pwmString,
            ref List<string> sourceFile,
            string directoryPath = "",
            string projectDirectory = ""
            )
        {
            var info = qCodeInfo;
            var config = projectConfig;

            //nx11EF option
            var chipUtil = new ChipUtils();
            // The body name depends only on OtpId, so whatever IC body the script held before is
            // overridden on every export.
            var icType = chipUtil.ConvertOtpId(config.OtpId);
            var icBody = chipUtil.GetAssignIcBody(icType);
            var toolConfig = config.ToolConfig;

            CodeSection option;

            if (FindSection(info.QCodeCodeCompilationUnit, OptionSectionName, out option))
            {
                CodeStatement icBodyOption;
                //option statement is exists            
                if (FindStatementInSectionByName(option, IcBodyName, out icBodyOption))
                {
                    //icBody is exists.
                    var optionParam = CodeGenerator.CreateOption(IcBodyName, icBody);
 
                    // Replacing keeps the option at its place in the section, so the other options
                    // keep their order.
                    var item = new ReplaceCodeItem(info.QCodeTextEditorDocument, icBodyOption, optionParam);

                    replaceItems.Add(item);

                }
               else
                {
                    var optionParam = CodeGenerator.CreateOption(IcBodyName, icBody);
                    var parameters = new CodeObject[] { optionParam };

                    // Appended after the section's existing options.
                    var item = new AppendCodeItem(info.QCodeTextEditorDocument, option, parameters);

                    replaceItems.Add(item);
                }
            }
            else
            {
                //Section is not exists then create new section
                option = CodeGenerator.CreateSection(OptionSectionName);

                var optionParam = CodeGenerator.CreateOption(IcBodyName, icBody);                

                option.Statements.Add(optionParam);

                // A new Option section is inserted at the end of the document, after any trigger
                // paths.
                var item = new InsertCodeEndItem(info.QCodeTextEditorDocument, option);

                replaceItems.Add(item);
            }
        }

        /// <summary>
        /// Writes the general eight-key template script, creating filePath or truncating an
        /// existing file. Export encrypts it and then passes it through the Replace steps, which
        /// set the IC body option and the Initial Vol value from the project config. In its paths,
        /// X0 is the current voice index and X1 the voice count read by SPIReadIndex. R4 and R5 are
        /// the hold-key and first-play flags listed in its header, and BG1 flashes PA.14 and PA.15
        /// while a voice plays.
        /// </summary>
        protected override void WriteDefaultFile(string filePath)
        {
            using (var sw = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8))
            {
                sw.WriteLine(";---------------------------------------------------------------------");
                sw.WriteLine(";Input:");
                sw.WriteLine(";PA0:ON/OFF Key \t(Retrigger)");
                sw.WriteLine(";PA1:Play Key\t\t(E/U/I)");
                sw.WriteLine(";PA2:Play Key\t\t(L/H/x)");
                sw.WriteLine(";PA3:Play Key\t\t(E/H/x)");
                sw.WriteLine(";PA4:Forward Key\t(Retrigger)");
                sw.WriteLine(";PA5:Backward Key\t(Retrigger)");
                sw.WriteLine(";PA6:Volume Up Key");
                sw.WriteLine(";PA7:Volume Down Key");
                sw.WriteLine(";");
                sw.WriteLine(";Output:");
                sw.WriteLine(";PA12:Busy High\t\t(Voice Playing)");
                sw.WriteLine(";PA13:Busy Low      (Voice Playing)");
                sw.WriteLine(";PA14:Flash 3Hz");
                sw.WriteLine(";PA15:Flash 3Hz");
                sw.WriteLine("");
                sw.WriteLine(";RAM Define:");
                sw.WriteLine(";X0:SPI_Voice_Play_Count");
                sw.WriteLine(";X1:SPI_Voice_Total_Count");
                sw.WriteLine(";R4:HoldKey RAM");
                sw.WriteLine(";R5:FirstPlay RAM");
                sw.WriteLine("");
                sw.WriteLine(";---------------------------------------------------------------------");
                sw.WriteLine("[Option]");
                sw.WriteLine("ICBody = NX13FS51A");
                sw.WriteLine("Client = Quaneno");
                sw.WriteLine("Voltage = 4.5V");
                sw.WriteLine("LVR_When_Halt = Disable");
                sw.WriteLine("Reset_Pin = PA.8");
                sw.WriteLine("");
                sw.WriteLine("[Memory]");
                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("[I/O]");
                sw.WriteLine(";  Input Pin");
                sw.WriteLine(";     No.   1     2     3     4     5     6     7     8     ");
                sw.WriteLine(";     Name  PA.0  PA.1  PA.2  PA.3  PA.4  PA.5  PA.6  PA.7  ");
                sw.WriteLine("; ");
                sw.WriteLine(";  Output Pin");
                sw.WriteLine(";     No.   1     2     3     4       ");
                sw.WriteLine(";     Name  PA.12 PA.13 PA.14 PA.15 ");
                sw.WriteLine("; ");
                // Inputs PA.0 to PA.7 are pull-high and trigger on low. Key1 below maps them, in
                // pin order, to TR1 to TR8.
                sw.WriteLine("PA.0 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.1 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.2 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.3 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.4 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.5 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.6 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.7 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                // Outputs PA.12 to PA.15 carry the busy and flash levels that the paths and BG1
                // set.
                sw.WriteLine("PA.12 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.13 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.14 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.15 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("Release_PD0_PD1 = Disable");
                sw.WriteLine("Release_PC0_PC3 = Disable");
                sw.WriteLine("Input_Resistor = [PA.0:weak, PA.1:weak, PA.2:weak, PA.3:weak, PA.4:weak, PA.5:weak, PA.6:weak, PA.7:weak]");
                sw.WriteLine("Input_Voltage = VIH7_VIL3");
                sw.WriteLine("");
                sw.WriteLine("[Input State]");
                // Key1 lists one trigger per input pin in pin order. TR3/TR3F and TR4/TR4F pair a
                // press path with a release path for PA.2 and PA.3.
                sw.WriteLine("Key1:\tTR1    TR2    TR3/TR3F    TR4/TR4F    TR5    TR6    TR7    TR8");
                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("[Output State]");
                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("[Variable]");
                // X0, X1, R4 and R5 are the only variables the paths use.
                sw.WriteLine("VAR8: X0, X1, R4, R5");
                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("[Subroutine]");
                // Initial sets X0 to 0, reads the voice count into X1 and starts at Vol = 15.
                // ReplaceSubroutineSection rewrites this Vol value on export, and 15 is its result
                // for MainVolume 8.
                sw.WriteLine("Initial:X0=0,SPIReadIndex(X1),Vol = 15");
                sw.WriteLine("");
                sw.WriteLine("[Path]");
                // PowerOn runs Initial, sets the idle output levels (busy low on PA.12, PA.13
                // high, flash pins low) and then waits on Key1.
                sw.WriteLine("PowerOn:Initial,PA.12=0, PA.13=1, PA.14=0, PA.15=0, Key1");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA0:On/Off Key (Retrigger)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR1 stops a voice that is playing. Otherwise it plays the first voice when R5 is
                // not 1, or advances X0 unless a PA.2/PA.3 release already did (R4=2), then
                // continues at the wrap check.
                sw.WriteLine("TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output");
                sw.WriteLine("           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                sw.WriteLine("           X0++,                                    ;so,X0 index don't add again,Check X0 = X1");
                sw.WriteLine("           Chk_VC_Equ_TC");
                sw.WriteLine("");
                sw.WriteLine("Stop_voice:Stop,PA.12=0, PA.13=1, PA.14=0, PA.15=0,R5=0?Set_State");
                sw.WriteLine("Set_State :R5=1");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA1:Play Key (E/U/I)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR2 :@voice?Skip,R5!=1?First_Play,               \t;if Voice Play , Play Key Press No Function");
                sw.WriteLine("     R4=2?Chk_VC_Equ_TC,                            ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                sw.WriteLine("     X0++,                                          ;so,X0 index don't add again,Check X0 = X1");
                sw.WriteLine("     Chk_VC_Equ_TC");
                sw.WriteLine("");
                sw.WriteLine("Skip:key1");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA2:Play Key (L/H/x)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR3 sets R4=1 and keeps playing the next voice while R4 stays 1. Its release
                // path TR3F, if a voice is still playing, sets R4=2 and advances X0, so the next
                // key press does not advance it again.
                sw.WriteLine("TR3      :R4=1,SPIPlay(Ch0,X0)&[BG1],");
                sw.WriteLine("          X0++,X0!=X1?Check_PA2_Hold,       \t    ;if Voice End & X0!= X1,then Check PA2 Key Hold");
                sw.WriteLine("          X0=0,Check_PA2_Hold                    \t;if Voice End & X0= X1 ,then");
                sw.WriteLine("                                                 \t;Reset X0=0 and Check PA2 Key Hold");
                sw.WriteLine("Check_PA2_Hold:R4=1?TR3                          \t;if PA2 Key Hold ,then Play Next Voice");
                sw.WriteLine("");
                sw.WriteLine("TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop \t\t\t\t;if Key Release ,then Stop Voice and Output");
                sw.WriteLine("TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop");
                sw.WriteLine("TR3F_Stop:Stop,PA.12=0, PA.13=1, PA.14=0, PA.15=0");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA3:Play Key (E/H/x)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR4 plays voice X0 and then stops. TR4F on release sets R4=2 and advances X0,
                // wrapping to 0 when it reaches X1.
                sw.WriteLine("TR4      :SPIPlay(Ch0,X0)&[BG1],TR4F_Stop");
                sw.WriteLine("                                                 \t     ;Reset X0=0 and Check PA3 Key Hold");
                sw.WriteLine("TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add");
                sw.WriteLine("TR4F_Stop:Stop,PA.12=0, PA.13=1, PA.14=0, PA.15=0");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA4:Forward Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR5:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                sw.WriteLine("    R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1");
                sw.WriteLine("    X0++,                                   \t    ;Play Forward Voice");
                sw.WriteLine("    Chk_VC_Equ_TC                                \t;Check X0 = X1");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA5:Backward Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR6:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                // When R4=2, X0 was already advanced, so TR6 steps back twice. TR6_Dec_1 and
                // TR6_Dec_2 cover the case where the first step leaves X0 at 255, which the wrap
                // check also tests.
                sw.WriteLine("    R4=2?TR6_Dec_1,                                 ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times");
                sw.WriteLine("    X0--,                                   \t    ;Play Backward Voice");
                sw.WriteLine("    Chk_VC_Small_Zero                            \t;Check X0 < 0");
                sw.WriteLine("");
                sw.WriteLine("TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero");
                sw.WriteLine("TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA6:Volume Up Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Volume moves in steps of two in both directions, and TR8 stops stepping down
                // once Vol is 1, so an odd start such as 15 stays odd and bottoms out at 1.
                sw.WriteLine("TR7:Vol++,Vol++");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA7:Volume Down Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR8     :Vol!=1?Vol_Down                         \t;if Preset Odd Vol  , Dec Vol to Final = 1");
                sw.WriteLine("                                                 \t;if Preset Even Vol , Dec Vol to Final = 0");
                sw.WriteLine("Vol_Down:Vol--,Vol--");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Check Voice_Count = Total Count");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Clears R4, then plays voice X0 unless it equals X1, in which case X0 wraps to 0
                // first. With X1=3, forward presses give X0 = 0, 1, 2, then back to 0.
                sw.WriteLine("Chk_VC_Equ_TC    :R4=0,");
                sw.WriteLine("                  X0!=X1?Voice_Play,             \t;if X0!= X1 ,then Play Voice");
                sw.WriteLine("                  X0=0,Voice_play                \t;if X0 = X1 ,then Reset X0=0 and Play First Voice");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Check Voice_Count < 0");
                sw.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                // Counterpart of the check above for stepping back: when X0 reads 255 it is set to
                // X1-1, the last voice, before playing.
                sw.WriteLine("Chk_VC_Small_Zero:R4=0,");
                sw.WriteLine("                  X0!=255?Voice_Play,            \t;if X0!= 0 ,then Play Voice");
                sw.WriteLine("                  X0=X1-1,Voice_Play             \t;if X0= 0 ,then");
                sw.WriteLine("                                                 \t;Set X0=X1-1 and Play Final Voice");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Voice_Play");
                sw.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                // Voice_Play raises PA.12, plays X0 while BG1 runs, then stops and restores the
                // idle outputs without changing X0. First_Play also sets R5=1 and clears R4.
                sw.WriteLine("Voice_Play:PA.12=1,SPIPlay(Ch0,X0)&[BG1],Stop,PA.12=0, PA.13=1, PA.14=0, PA.15=0    ;Play Voice and Don't Inc X0");
                sw.WriteLine("First_Play:R5=1,R4=0,SPIPlay(Ch0,X0)&[BG1],Stop,PA.12=0, PA.13=1, PA.14=0, PA.15=0");
                sw.WriteLine("");
                sw.WriteLine("[Background1]");
                sw.WriteLine("");
                sw.WriteLine(";----------------------------------------------------------");
                sw.WriteLine(";Flash 3Hz , Busy Hi");
                sw.WriteLine(";----------------------------------------------------------");
                // BG1 jumps back to itself, so it keeps toggling PA.14 and PA.15 with delay(0.166)
                // between steps, holding PA.12 high and PA.13 low while it runs.
                sw.WriteLine("BG1:PA.12=1, PA.13=0, PA.14=1, PA.15=0,delay(0.166),PA.14=0, PA.15=1,delay(0.166),BG1");
                sw.WriteLine("");
                sw.WriteLine("");
            }
        }

        /// <summary>
        /// Writes the smaller template that Export uses when IsNx11FS accepts the OTP id. It has
        /// five keys on PA.2, PA.3, PA.12, PA.13 and PA.14, mapped to TR1, TR2, TR5, TR7 and TR8,
        /// and it has no output pins, no R4 hold-key flag and no background flashing. Only Export
        /// writes it; Import's "default" reset writes the general template instead.
        /// </summary>
        private void WriteNX11FSDefaultFile(string filePath)
        {
            using (var sw = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8))
            {
                sw.WriteLine(";---------------------------------------------------------------------");
                sw.WriteLine(";Input:");
                sw.WriteLine(";PA2:ON/OFF Key \t(Retrigger)");
                sw.WriteLine(";PA3:Play Key\t\t(E/U/I)");
                sw.WriteLine(";PA12:Forward Key\t(Retrigger)");
                sw.WriteLine(";PA13:Volume Up Key");
                sw.WriteLine(";PA14:Volume Down Key");
                sw.WriteLine(";");
                sw.WriteLine(";RAM Define:");
                sw.WriteLine(";X0:SPI_Voice_Play_Count");
                sw.WriteLine(";X1:SPI_Voice_Total_Count");
                sw.WriteLine(";R5:FirstPlay RAM");
                sw.WriteLine("");
                sw.WriteLine(";---------------------------------------------------------------------");
                sw.WriteLine("[Option]"); 
                sw.WriteLine("ICBody = NX11FS21A ");
                sw.WriteLine("Client = Quaneno ");
                sw.WriteLine("Voltage = 4.5V ");
                sw.WriteLine("Reset_Pin = PA.8 ");
                sw.WriteLine("LVR_When_Halt = Enable ");
                sw.WriteLine("");
                sw.WriteLine("[Memory]");
                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("[I/O]");
                sw.WriteLine(";  Input Pin");
                sw.WriteLine(";  No.    1      2      3      4      5      ");
                sw.WriteLine(";  Name  PA.2   PA.3   PA.12  PA.13  PA.14  ");
                sw.WriteLine("; ");                
                sw.WriteLine("PA.2 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.3 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.12 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.13 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("PA.14 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                sw.WriteLine("Input_Resistor = [PA.2:weak, PA.3:weak, PA.12:weak, PA.13:weak, PA.14:weak]");
                sw.WriteLine("Input_Voltage = VIH7_VIL3 ");
                sw.WriteLine("");
                sw.WriteLine("[Input State]");
                // Trigger names keep the general template's numbering, so TR3, TR4 and TR6 are
                // absent rather than renumbered.
                sw.WriteLine("Key1:\tTR1    TR2    TR5    TR7    TR8");
                sw.WriteLine("");
                sw.WriteLine("[Output State]");
                sw.WriteLine("");
                sw.WriteLine("[Variable]");
                // R4 is not declared here, and none of the paths below read or write it.
                sw.WriteLine("VAR8: X0, X1, R5");
                sw.WriteLine("");
                sw.WriteLine("[Subroutine]");
                // Same Initial line as the general template, so ReplaceSubroutineSection finds and
                // rewrites its Vol value the same way.
                sw.WriteLine("Initial:X0=0,SPIReadIndex(X1),Vol = 15");
                sw.WriteLine("");
                sw.WriteLine("[Path]");
                // With no output pins, PowerOn only runs Initial and then waits on Key1.
                sw.WriteLine("PowerOn:Initial, Key1");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA2:On/Off Key (Retrigger)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Without R4, TR1 and TR2 advance X0 before the wrap check whenever neither the
                // playing test nor the first-play test branches away.
                sw.WriteLine("TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output");
                sw.WriteLine("           X0++,                                    ;so,X0 index don't add again,Check X0 = X1");
                sw.WriteLine("           Chk_VC_Equ_TC");
                sw.WriteLine("");
                sw.WriteLine("Stop_voice:Stop,R5=0?Set_State");
                sw.WriteLine("Set_State :R5=1");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA3:Play Key (E/U/I)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR2 :@voice?Skip,R5!=1?First_Play,               \t;if Voice Play , Play Key Press No Function");
                sw.WriteLine("     X0++,                                          ;so,X0 index don't add again,Check X0 = X1");
                sw.WriteLine("     Chk_VC_Equ_TC");
                sw.WriteLine("");
                sw.WriteLine("Skip:key1");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA12:Forward Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR5:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                sw.WriteLine("    X0++,                                   \t    ;Play Forward Voice");
                sw.WriteLine("    Chk_VC_Equ_TC                                \t;Check X0 = X1");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA13:Volume Up Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR7:Vol++,Vol++");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA14:Volume Down Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");

                sw.WriteLine("TR8     :Vol!=1?Vol_Down                         \t;if Preset Odd Vol  , Dec Vol to Final = 1");
                sw.WriteLine("                                                 \t;if Preset Even Vol , Dec Vol to Final = 0");
                sw.WriteLine("Vol_Down:Vol--,Vol--");
                sw.WriteLine("");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Check Voice_Count = Total Count");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Same wrap as in the general template, but without the R4 reset.
                sw.WriteLine("Chk_VC_Equ_TC    :X0!=X1?Voice_Play,             \t;if X0!= X1 ,then Play Voice");
                sw.WriteLine("                  X0=0,Voice_play                \t;if X0 = X1 ,then Reset X0=0 and Play First Voice");
                sw.WriteLine("");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Check Voice_Count < 0");
                sw.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("Chk_VC_Small_Zero:X0!=255?Voice_Play,            \t;if X0!= 0 ,then Play Voice");
                sw.WriteLine("                  X0=X1-1,Voice_Play             \t;if X0= 0 ,then");
                sw.WriteLine("                                                 \t;Set X0=X1-1 and Play Final Voice");
                sw.WriteLine("");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Voice_Play");
                sw.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                // Playback here has no background and no output changes: it plays voice X0, then
                // stops.
                sw.WriteLine("Voice_Play:SPIPlay(Ch0,X0),Stop");
                sw.WriteLine("First_Play:R5=1,SPIPlay(Ch0,X0),Stop");
                sw.WriteLine("");
                sw.WriteLine("[Background1]");
            }
        }

        #endregion
    }
}
