/*
 * Moves an Nx1A QCode project between an encrypted per-project config file and a user-chosen QCode
 * file, and checks such a file before it is used. Export seeds the config from one of two built-in
 * templates when needed. It then decrypts the config to a temporary copy and hands that copy to
 * ExportFile. ExportFile gathers edits from a chain of section rewriters and applies them in one
 * pass before saving. Import goes the other way: it parses a chosen file, rebuilds the project
 * directory from its melody and voice sections, and stores the text as the new config before
 * encrypting it. Parser is a separate read-only check of chip family, unsupported sections and
 * referenced files, and every public entry point turns exceptions into a failure return value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.AvalonEdit.Document;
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
using EnumUtils = Quaneno.Mp3Like.Core.Utils.EnumUtils;
using QCode = Mp3Like.Domain.Qcode.Project.ExportQcData;

namespace Mp3Like.Domain.Qcode.Project
{
    /// <summary>
    /// Nx1A-specific import and export. It supplies its own option and subroutine rewriting and the
    /// two default templates. Section lookup, code generation, the remaining section rewriters and
    /// the file helpers come from AbstractImportExportQc.
    /// </summary>
    public sealed class ImportExportNx1A : AbstractImportExportQc
    {
        /// <summary>
        /// Makes sure an encrypted config file exists, decrypts it to a temporary copy and
        /// delegates to ExportFile, which writes the result to filePath. Any exception raised here,
        /// including one from template writing, encryption or decryption, is swallowed and reported
        /// only as IsExport = false with no resource paths.
        /// </summary>
        public override ExportProjectResult Export(ProjectConfig config, string filePath)
        {
            try
            {
                // The config file is the one persistent store shared with Import. Both methods
                // resolve it the same way, so an Import followed by an Export starts from the
                // imported text.
                var configPath = GetConfigPath();
                var otp = config.OtpId;
                // The template is written in three cases: the tool setting for this family is the
                // literal "default" in any letter case, the config file does not exist, or it
                // exists but is empty. In the first case an existing customised config is
                // overwritten on every export.
                if (string.Compare(config.ToolConfig.ProjectFilePath[NyChipFamily.Nx1A], "default", StringComparison.OrdinalIgnoreCase) == 0 || !File.Exists(configPath) || IsEmptyFile(configPath))
                {
                    // The OTP id picks the template. The NX13M/12M one places the same script on
                    // pins PA.2 to PA.13; the other places it on PA.0 to PA.11.
                    if (ChipUtils.IsNx12Mor13M(otp))
                    {
                        WriteNx13Mor12MDefaultFile(configPath);
                    }
                    else
                    {
                        WriteDefaultFile(configPath);
                    }
                    // The template is written as plain text and then encrypted in place. The
                    // decrypt step below therefore reads a file in the same form Import leaves
                    // behind.
                    FileUtility.EncryptFile(configPath);
                }
                FileUtility.DecryptFile(configPath, out string decryptFilePath);
                // ExportFile catches its own exceptions and returns a result instead. A failure
                // inside it does not reach the catch below; it arrives here as IsExport = false
                // together with the paths collected so far.
                return ExportFile(config, decryptFilePath, filePath);
            }
            catch (Exception e)
            {
                var ex = e.Message;
                // The exception text is not passed on, so callers see only the failed flag.
                return new ExportProjectResult { IsExport = false };
            }
        }

        /// <summary>
        /// Replaces the stored config with the contents of filePath and recreates the project
        /// directory from it. The literal "default" instead resets the config to the template and
        /// removes the directory. Returns false on any exception, and work done before the failing
        /// step is not undone.
        /// </summary>
        public override bool Import(string filePath)
        {
            try
            {
                var configPath = GetConfigPath();
                var projectDirectory = ProjectDirectory;
                // This is checked before anything on disk is touched, so a missing project
                // directory setting fails the import without changing the config file.
                if (string.IsNullOrEmpty(projectDirectory))
                {
                    throw new NullReferenceException("Project Directory path is not exist");
                }

                // The reset path always writes the generic template, even for OTP ids that Export
                // would seed with the NX13M/12M template. The template is then encrypted by the
                // shared step at the end.
                if (string.Compare(filePath, "default", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    WriteDefaultFile(configPath);
                    DirectoryUtils.DeleteDirectory(projectDirectory);
                }
                else
                {
                    // The file is read and parsed before the old project directory is deleted. If
                    // either step throws, the existing directory and config are left as they were.
                    var textEditorDocument = GetTextEditorDocument(filePath);
                    var unit = ParseDocument(textEditorDocument);
                    // The directory is deleted and created again so that files from an earlier
                    // import do not remain beside the new ones.
                    if (Directory.Exists(projectDirectory))
                    {
                        DirectoryUtils.DeleteDirectory(projectDirectory);
                    }

                    DirectoryUtils.CreateDirectory(projectDirectory);
                    // Melody files are imported before voice files. Both calls read the same
                    // parsed unit and write into the directory just created.
                    ImportSectionSourceFile(filePath, MelodyDatabaseSectionName, projectDirectory, unit);
                    ImportSectionSourceFile(filePath, VoiceFileSectionName, projectDirectory, unit);

                    // With append set to false, an existing config is truncated, so the config
                    // becomes exactly the imported document text. It stays unencrypted until the
                    // step below.
                    using (var writer = new StreamWriter(configPath, false))
                    {
                        writer.Write(textEditorDocument.Text);
                    }
                }
                // This runs for both branches, so the config is encrypted whether it came from the
                // template or from the imported document.
                FileUtility.EncryptFile(configPath);
                return true;
            }
            catch (Exception e)
            {
                var ex = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Validates a QCode file for this chip family without writing anything. Returns true only
        /// when every check passes; otherwise errorMsg holds the first failure, checked in this
        /// order: parse or chip mismatch, non-empty VR section, non-empty Record section, missing
        /// unit or SPI files, missing melody file, missing voice file.
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg)
        {
            // Computed outside the try so that the catch block can still name the family in its
            // message.
            var chipName = EnumUtils.GetString(NyChipFamily.Nx1A);
            try
            {
                errorMsg = string.Empty;
                QCodeParser parser;
                // Returns the parse result and also hands back the parser through the out
                // parameter. The parser is used further down for its compile unit.
                var parseInformation = GetParserInformation(filePath, out parser);
                // The chip check is a substring match on the upper-cased chip type name (the enum
                // spells the OTP bodies Nx1...) against the NX1A family string.
                if (parseInformation == null || !parseInformation.CurrentChip.ChipType.ToString().ToUpper().Contains(chipName))
                {
                    // Message 14 is a format string that takes the chip family name. The catch
                    // block at the end reports the same message for any exception.
                    var msg = MessageDictionary.GetMessage(14);
                    errorMsg = string.Format(msg, chipName);
                    return false;
                }

                // If the compile unit is of another type, unit is null. The VR and Record checks
                // tolerate that, and the null case is reported after them.
                var unit = parser.CompileUnit as QCodeCodeCompilationUnit;
                CodeSection vrSection = null;
                if (unit != null)
                {
                    vrSection = unit.Sections[VrSectionName];
                }

                // A VR section is rejected only when it is found and holds at least one statement;
                // an empty one passes.
                if (vrSection != null && vrSection.Statements.Count > 0)
                {
                    errorMsg = "VR Section does not support!";
                    return false;
                }

                CodeSection recordSection = null;
                if (unit != null)
                {
                    recordSection = unit.Sections[RecordSectionName];
                }

                // Same rule as the VR check: an empty Record section passes, and one with any
                // statement fails.
                if (recordSection != null && recordSection.Statements.Count > 0)
                {
                    errorMsg = "Record Section does not support!";
                    return false;
                }

                // This uses the same message and argument as missing SPI files, so errorMsg alone
                // cannot tell the two apart.
                if (unit == null)
                {
                    var msg = MessageDictionary.GetMessage(15);
                    errorMsg = string.Format(msg, "Spiprj");
                    return false;
                }

                // Tri-state flag. Null means no SPI source has been checked yet, false means a
                // listed file is missing, and true means a section was checked with no file found
                // missing. The Memory section is consulted only while the flag is still null.
                bool? spiFilesExist = null;
                if (unit.TryGetSection(SpiFlashSectionName, out var spiSection))
                {
                    if (spiSection.Statements.Count > 0)
                    {
                        // Only expression statements count as file references; other statement
                        // kinds are skipped. A rooted path is used as is; otherwise it is resolved
                        // against the folder of the QCode file, so "voice.bin" next to proj\a.qc
                        // becomes proj\voice.bin.
                        foreach (var flashCodeExpressionStatement in spiSection.Statements.OfType<CodeExpressionStatement>())
                        {
                            var filename = Path.IsPathRooted(flashCodeExpressionStatement.ToString()) ? flashCodeExpressionStatement.ToString() : Path.Combine(Path.GetDirectoryName(filePath), flashCodeExpressionStatement.ToString());
                            if (!File.Exists(filename))
                            {
                                spiFilesExist = false;
                                break;
                            }
                        }

                        // Reaching here with the flag still null means no file was missing. That
                        // includes a section whose statements held no expression statements, and
                        // in that case the SPI requirement counts as met.
                        if (!spiFilesExist.HasValue)
                        {
                            spiFilesExist = true;
                        }

                        if (spiFilesExist == false)
                        {
                            var msg = MessageDictionary.GetMessage(15);
                            errorMsg = string.Format(msg, "Spiprj");
                            return false;
                        }
                    }
                }

                // Fallback used when the SPI flash section is absent or empty. The Memory section
                // must then assign a file to the label named by Spi0FileName.
                if (!spiFilesExist.HasValue && unit.TryGetSection(MemorySectionName, out var memorySection))
                {
                    if (memorySection.Statements.Count > 0)
                    {
                        var spiLabelName = Spi0FileName;
                        var spiLabelCodeByteAssignStatements = memorySection.Statements.OfType<CodeVariableAssignStatement>();
                        // A Memory section that has statements but no assignment to that label
                        // fails straight away with the SPI message.
                        if (!spiLabelCodeByteAssignStatements.Any(i => i.Name == spiLabelName))
                        {
                            spiFilesExist = false;
                        }
                        else
                        {
                            // Every assignment to the label is checked and all other assignments
                            // are skipped. Each assigned expression text is resolved against the
                            // QCode file's folder in the same way as the SPI flash entries.
                            foreach (var flashCodeByteAssignStatement in spiLabelCodeByteAssignStatements)
                            {
                                if (flashCodeByteAssignStatement.Name != spiLabelName)
                                    continue;
                                var filename = Path.IsPathRooted(flashCodeByteAssignStatement.InitExpression.ToString()) ? flashCodeByteAssignStatement.InitExpression.ToString() : Path.Combine(Path.GetDirectoryName(filePath), flashCodeByteAssignStatement.InitExpression.ToString());
                                if (!File.Exists(filename))
                                {
                                    spiFilesExist = false;
                                    break;
                                }
                            }
                        }

                        // If all matching files exist, the flag is set to true, which also stops
                        // the final check below from failing.
                        if (!spiFilesExist.HasValue)
                        {
                            spiFilesExist = true;
                        }

                        if (spiFilesExist == false)
                        {
                            var msg = MessageDictionary.GetMessage(15);
                            errorMsg = string.Format(msg, "Spiprj");
                            return false;
                        }
                    }
                }

                // This catches a flag still left null, for example when neither the SPI flash
                // section nor the Memory section was found or had any statements. At least one SPI
                // file reference is required.
                if (spiFilesExist != true)
                {
                    var msg = MessageDictionary.GetMessage(15);
                    errorMsg = string.Format(msg, "Spiprj");
                    return false;
                }

                // Melody and voice files are optional. Each section is checked only when it is
                // found and non-empty, and each check stops at the first missing file.
                CodeSection melodyDatabaseSection = null;
                if (unit != null)
                {
                    melodyDatabaseSection = unit.Sections[MelodyDatabaseSectionName];
                }

                if (melodyDatabaseSection != null && melodyDatabaseSection.Statements.Count > 0)
                {
                    var melodyCodes = melodyDatabaseSection.Statements.OfType<CodeExpressionStatement>();
                    var allMelodyFilesExist = true;
                    foreach (var flashCodeExpressionStatement in melodyCodes)
                    {
                        // Paths are resolved exactly as for SPI entries: rooted paths are kept,
                        // and relative ones are joined to the QCode file's folder.
                        var filename = Path.IsPathRooted(flashCodeExpressionStatement.ToString()) ? flashCodeExpressionStatement.ToString() : Path.Combine(Path.GetDirectoryName(filePath), flashCodeExpressionStatement.ToString());
                        if (!File.Exists(filename))
                        {
                            allMelodyFilesExist = false;
                            break;
                        }
                    }

                    if (!allMelodyFilesExist)
                    {
                        var msg = MessageDictionary.GetMessage(15);
                        // Unlike the voice check below, this message names only the section, not
                        // the missing file.
                        errorMsg = string.Format(msg, "Melody");
                        return false;
                    }
                }

                CodeSection voiceFileSection = null;
                if (unit != null)
                {
                    voiceFileSection = unit.Sections[VoiceFileSectionName];
                }

                if (voiceFileSection != null && voiceFileSection.Statements.Count > 0)
                {
                    var voiceFileCodeExpressionStatements = voiceFileSection.Statements.OfType<CodeExpressionStatement>();
                    var allVoiceFilesExist = true;
                    // Holds the name of the first missing voice file, without its folder, so that
                    // the message can point at it.
                    var notExitsfileName = string.Empty;
                    foreach (var flashCodeExpressionStatement in voiceFileCodeExpressionStatements)
                    {
                        var filename = Path.IsPathRooted(flashCodeExpressionStatement.ToString()) ? flashCodeExpressionStatement.ToString() : Path.Combine(Path.GetDirectoryName(filePath), flashCodeExpressionStatement.ToString());
                        if (!File.Exists(filename))
                        {
                            allVoiceFilesExist = false;
                            notExitsfileName = Path.GetFileName(filename);
                            break;
                        }
                    }

                    if (!allVoiceFilesExist)
                    {
                        var msg = MessageDictionary.GetMessage(15);
                        errorMsg = string.Format(msg, notExitsfileName);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                var ex = e.Message;
                var msg = MessageDictionary.GetMessage(14);
                errorMsg = string.Format(msg, chipName);
                return false;
            }
        }

        /// <summary>
        /// Gathers edits from each section rewriter, applies them to the document in one
        /// ComplexReplace call and writes the whole text to qcFilePath as UTF-8. sourceFile
        /// collects resource paths through the ref parameter of the option, voice and melody
        /// rewriters, and it is returned whether export succeeds or fails.
        /// </summary>
        private ExportProjectResult ExportFile(ProjectConfig config, string decryptFilePath, string qcFilePath)
        {
            var sourceFile = new List<string>();
            try
            {
                // Edits are only collected here. They reach the text in the single ComplexReplace
                // call below, in the order the rewriters add them.
                var replaceItems = new List<QCode.IComplexReplaceItem>();
                // Loads the decrypted text and its parse. Both the queued edits and the final
                // write work on the documents this object holds.
                var qCodeInfo = GetQCodeInfo(decryptFilePath);

                var projectDirectory = ProjectDirectory;
                // Output folder passed to the option, voice and melody rewriters. A bare file name
                // with no folder gives an empty string here.
                var directoryPath = Path.GetDirectoryName(qcFilePath);
                const string pwmString = "";
                // This is checked after the decrypted file has been read. The throw lands in the
                // catch block, which removes that file and reports failure.
                if (string.IsNullOrEmpty(projectDirectory))
                {
                    throw new NullReferenceException("Project Directory path is not exist");
                }

                // When no QCode document was produced, no rewriter runs and ComplexReplace
                // receives an empty list.
                if (qCodeInfo.QCodeTextEditorDocument != null)
                {
                    // Rewriter order is Option, voice database, melody database, Subroutine, Path,
                    // then SPI flash. The first three receive sourceFile and the output folder;
                    // the SPI flash rewriter gets only the project directory.
                    ReplaceOptionsSection(qCodeInfo, config, replaceItems, pwmString, ref sourceFile, directoryPath, projectDirectory);
                    ReplaceVoiceDatabaseSection(qCodeInfo, config, replaceItems, ref sourceFile, directoryPath, projectDirectory);
                    ReplaceMelodyDatabaseSection(qCodeInfo, config, replaceItems, ref sourceFile, directoryPath, projectDirectory);
                    ReplaceSubroutineSection(qCodeInfo, config, replaceItems);
                    ReplacePathSection(qCodeInfo, config, replaceItems);
                    ReplaceSpiFlashSection(qCodeInfo, config, replaceItems, projectDirectory);
                    qCodeInfo.QCodeTextEditorDocument.UpdateView();
                }

                // Applies every queued item in one call. It runs even when nothing was queued.
                ComplexReplace(qCodeInfo.QCodeTextEditorDocument, replaceItems);
                // With append set to false, an existing file at qcFilePath is truncated before the
                // edited text is written.
                using (var writer = new StreamWriter(qcFilePath, false, Encoding.UTF8))
                {
                    writer.Write(qCodeInfo.TextEditorDocument.Text);
                }

                return new ExportProjectResult { IsExport = true, ResourcePath = sourceFile };
            }
            catch (Exception e)
            {
                var ex = e.Message;
                FileUtility.DeleteFile(decryptFilePath);
                return new ExportProjectResult { IsExport = false, ResourcePath = sourceFile };
            }
            finally
            {
                // Runs after success and after the catch block alike, so the decrypted copy is
                // removed on every path out of the try.
                FileUtility.DeleteFile(decryptFilePath);
            }
        }

        /// <summary>
        /// Makes sure the Subroutine section has an Initial path that sets Vol and PpGain from the
        /// Nx1A options. Existing assignments are replaced in place, and missing ones are added to
        /// Initial. A missing Initial path or a missing section is generated whole from
        /// GetNx1AInitialCodeStatements instead.
        /// </summary>
        protected override void ReplaceSubroutineSection(QCode.QCodeInfo qCodeInfo, ProjectConfig projectConfig,
        List<QCode.IComplexReplaceItem> replaceItems)
        {
            var codeInfo = qCodeInfo;
            var config = projectConfig;
            // Any other option type gives null here. The ?? fallbacks below then supply a
            // MainVolume of 8 and a PpGain of 9.
            var option = config.Option as Nx1AProjectOption;
            if (FindSection(codeInfo.QCodeCodeCompilationUnit, SubroutineSectionName, out var section))
            {
                var replaceStatement = new List<CodeObject>();
                if (FindStatementInSectionByName(section, InitialName, out var codeInitialSection))
                {
                    // Vol is written as 2 * MainVolume - 1 with a floor of 2. MainVolume 8 gives
                    // 15, the value in both templates; 1 gives 1, which is raised to "2"; 0 gives
                    // -1, also raised to "2". There is no upper limit.
                    var vol = option?.MainVolume ?? 8;
                    var volValue = vol * 2 - 1 < 2 ? "2" : Convert.ToString(vol * 2 - 1);
                    // If the assignment is found, a replace item swaps just that expression. If
                    // not, the new assignment waits in replaceStatement until both values have
                    // been decided.
                    if (FindVariablePrimitiveExpressionByName(codeInitialSection as CodePathStatement, VolName, out var volCodeExpression))
                    {
                        var volStatement = CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(volValue));
                        var volReplaceStatement = new QCode.ReplaceCodeItem(codeInfo.QCodeTextEditorDocument, volCodeExpression, volStatement);
                        replaceItems.Add(volReplaceStatement);
                    }
                    else
                    {
                        var volStatement = CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(volValue));
                        replaceStatement.Add(volStatement);
                    }
                    // PpGain is clamped to the range 1 to 16. Zero or less gives "1", 20 gives
                    // "16", and the fallback 9 stays "9".
                    var ppGain = option?.PpGainValue ?? 9;
                    var ppGainValue = ppGain <= 0 ? "1" : ppGain > 16 ? "16" : Convert.ToString(ppGain);
                    if (FindVariablePrimitiveExpressionByName(codeInitialSection as CodePathStatement, PpGainName, out var ppGainCodeExpression))
                    {
                        var ppGainStatement = CodeGenerator.CreateVariableAssignStatement(PpGainName, new CodePrimitiveExpression(ppGainValue));
                        var ppGainReplaceStatement = new QCode.ReplaceCodeItem(codeInfo.QCodeTextEditorDocument, ppGainCodeExpression, ppGainStatement);
                        replaceItems.Add(ppGainReplaceStatement);
                    }
                    else
                    {
                        var ppGainStatement = CodeGenerator.CreateVariableAssignStatement(PpGainName, new CodePrimitiveExpression(ppGainValue));
                        replaceStatement.Add(ppGainStatement);
                    }

                    // Both assignments already existed and were queued as replacements, so nothing
                    // has to be added.
                    if (replaceStatement.Count == 0)
                    {
                        return;
                    }

                    // The count can only be 0, 1 or 2 here. With exactly one missing assignment,
                    // it is added to the existing Initial path with AppendPathCodeItem; with both
                    // missing, InsertCodeAfterItem carries the pair.
                    if (replaceStatement.Count != 2)
                    {
                        var replaceElementItem = new QCode.AppendPathCodeItem(codeInfo.QCodeTextEditorDocument, codeInitialSection,
                            replaceStatement.ToArray());
                        replaceItems.Add(replaceElementItem);
                    }
                    else
                    {
                        var replaceElementItem = new QCode.InsertCodeAfterItem(codeInfo.QCodeTextEditorDocument, codeInitialSection,
                            replaceStatement.ToArray());
                        replaceItems.Add(replaceElementItem);
                    }
                }
                else
                {
                    // The section exists but has no Initial path. A complete path is generated and
                    // appended to the section, so Vol and PpGain come from
                    // GetNx1AInitialCodeStatements, not from the code above.
                    var pathStatement =
                        CodeGenerator.CreatePathStatement(InitialName, GetNx1AInitialCodeStatements(codeInfo, config).ToArray());
                    replaceStatement.Add(pathStatement);
                    var replaceElementItem = new QCode.AppendCodeItem(codeInfo.QCodeTextEditorDocument, section, replaceStatement.ToArray());
                    replaceItems.Add(replaceElementItem);
                }
            }
            else
            {
                // There is no Subroutine section at all. A new section holding only the generated
                // Initial path is queued as an InsertCodeEndItem.
                section = CodeGenerator.CreateSection(SubroutineSectionName);
                var pathStatement = new CodePathStatement(InitialName, GetNx1AInitialCodeStatements(codeInfo, config).ToArray());
                section.Statements.Add(pathStatement);
                var appendQcBlockBodyItem = new QCode.InsertCodeEndItem(codeInfo.QCodeTextEditorDocument, section);
                replaceItems.Add(appendQcBlockBodyItem);
            }
        }

        /// <summary>
        /// Fills the Option section with the IC body derived from the OTP id, plus the high clock
        /// frequency and LVR from the tool config. Existing entries are replaced and missing ones
        /// appended. The two clock-source entries are only added when absent, so values already in
        /// the file survive an export.
        /// </summary>
        protected override void ReplaceOptionsSection(QCode.QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<QCode.IComplexReplaceItem> replaceItems, string pwmString,
            ref List<string> sourceFile, string directoryPath = "", string projectDirectory = "")
        {
            var codeInfo = qCodeInfo;
            var config = projectConfig;
            var chipUtils = new ChipUtils();
            // The stored OTP id is converted first, and the IC body name is then looked up from
            // the converted id.
            var otpId = chipUtils.ConvertOtpId(config.OtpId);
            var icBody = chipUtils.GetAssignIcBody(otpId);
            var toolConfig = config.ToolConfig;
            // Both settings come from the tool config, not from Option, and EnumUtils.GetString
            // turns them into text.
            var highClockFrequency = EnumUtils.GetString(toolConfig.HighClockFrequency);
            var lvr = EnumUtils.GetString(toolConfig.Lvr);
            // These fixed values are used only when a clock-source entry is missing or the whole
            // section is generated. They match the values in both templates.
            const string hrc = "I_HRC";
            const string lrc = "I_LRC";
            if (FindSection(codeInfo.QCodeCodeCompilationUnit, OptionSectionName, out var section))
            {
                // The IC body, clock frequency and LVR all follow the same rule: replace the entry
                // when it is found by name, otherwise append one option statement to the section.
                // A section missing all three therefore yields three separate append items, in
                // that order.
                if (FindStatementInSectionByName(section, IcBodyName, out var codeStatement))
                {
                    var optionCodeStatement = CodeGenerator.CreateOption(IcBodyName, icBody);
                    var replaceItem = new QCode.ReplaceCodeItem(codeInfo.QCodeTextEditorDocument, codeStatement, optionCodeStatement);
                    replaceItems.Add(replaceItem);
                }
                else
                {
                    var optionCodeStatement = CodeGenerator.CreateOption(IcBodyName, icBody);
                    var objects = new CodeObject[] { optionCodeStatement };
                    var appendReplace = new QCode.AppendCodeItem(codeInfo.QCodeTextEditorDocument, section, objects);
                    replaceItems.Add(appendReplace);
                }

                if (FindStatementInSectionByName(section, HighClockFrequencyName, out var option155Statement))
                {
                    var option155CodeStatement = CodeGenerator.CreateOption(HighClockFrequencyName, highClockFrequency);
                    var replaceItem = new QCode.ReplaceCodeItem(codeInfo.QCodeTextEditorDocument, option155Statement, option155CodeStatement);
                    replaceItems.Add(replaceItem);
                }
                else
                {
                    var option155CodeStatement = CodeGenerator.CreateOption(HighClockFrequencyName, highClockFrequency);
                    var objects = new CodeObject[] { option155CodeStatement };
                    var appendReplace = new QCode.AppendCodeItem(codeInfo.QCodeTextEditorDocument, section, objects);
                    replaceItems.Add(appendReplace);
                }

                if (FindStatementInSectionByName(section, LvrName, out var lvrStatement))
                {
                    var lvrCodeStatement = CodeGenerator.CreateOption(LvrName, lvr);
                    var replaceItem = new QCode.ReplaceCodeItem(codeInfo.QCodeTextEditorDocument, lvrStatement, lvrCodeStatement);
                    replaceItems.Add(replaceItem);
                }
                else
                {
                    var lvrCodeStatement = CodeGenerator.CreateOption(LvrName, lvr);
                    var objects = new CodeObject[] { lvrCodeStatement };
                    var appendReplace = new QCode.AppendCodeItem(codeInfo.QCodeTextEditorDocument, section, objects);
                    replaceItems.Add(appendReplace);
                }

                // Presence check only: the found statement is never replaced.
                if (!FindStatementInSectionByName(section, HighClockSourceName, out var highClockSourceStatement))
                {
                    var highClockSourceCodeStatement = CodeGenerator.CreateOption(HighClockSourceName, hrc);
                    var objects = new CodeObject[] { highClockSourceCodeStatement };
                    var appendReplace = new QCode.AppendCodeItem(codeInfo.QCodeTextEditorDocument, section, objects);
                    replaceItems.Add(appendReplace);
                }

                if (!FindStatementInSectionByName(section, LowClockSourceName, out var lowClockSourceStatement))
                {
                    var lowClockSourceCodeStatement = CodeGenerator.CreateOption(LowClockSourceName, lrc);
                    var objects = new CodeObject[] { lowClockSourceCodeStatement };
                    var appendReplace = new QCode.AppendCodeItem(codeInfo.QCodeTextEditorDocument, section, objects);
                    replaceItems.Add(appendReplace);
                }
            }
            else
            {
                // The section is absent. All five options are built in a fixed order (IC body,
                // high clock frequency, LVR, high clock source, low clock source) and queued as
                // one insert item.
                section = CodeGenerator.CreateSection(OptionSectionName);
                var icBodyCodeStatement = CodeGenerator.CreateOption(IcBodyName, icBody);
                section.Statements.Add(icBodyCodeStatement);
                var high155CodeStatement = CodeGenerator.CreateOption(HighClockFrequencyName, highClockFrequency);
                section.Statements.Add(high155CodeStatement);
                var lvrCodeStatement = CodeGenerator.CreateOption(LvrName, lvr);
                section.Statements.Add(lvrCodeStatement);
                var highClockSourceCodeStatement = CodeGenerator.CreateOption(HighClockSourceName, hrc);
                section.Statements.Add(highClockSourceCodeStatement);
                var lowClockSourceCodeStatement = CodeGenerator.CreateOption(LowClockSourceName, lrc);
                section.Statements.Add(lowClockSourceCodeStatement);
                var appendOptionBlockBody = new QCode.InsertCodeEndItem(codeInfo.QCodeTextEditorDocument, section);
                replaceItems.Add(appendOptionBlockBody);
            }
        }

        /// <summary>
        /// Writes the built-in project template for the PA.0 to PA.11 pin layout. Both Export and
        /// Import's reset path encrypt the file after this call returns.
        /// </summary>
        protected override void WriteDefaultFile(string filePath)
        {
            // FileMode.Create truncates an existing file or creates a new one. Encoding.UTF8 makes
            // the writer emit a byte order mark at the start.
            using (var writer = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8))
            {
                // A comment block describing pins and RAM comes first. The sections follow in this
                // order: Option, Memory, I/O, Input State, Output State, Variable, Subroutine,
                // Path and Background1.
                writer.WriteLine(";---------------------------------------------------------------------");
                writer.WriteLine(";Input:");
                writer.WriteLine(";PA0:ON/OFF Key \t(Retrigger)");
                writer.WriteLine(";PA1:Play Key\t\t(E/U/I)");
                writer.WriteLine(";PA2:Play Key\t\t(L/H/x)");
                writer.WriteLine(";PA3:Play Key\t\t(E/H/x)");
                writer.WriteLine(";PA4:Forward Key\t(Retrigger)");
                writer.WriteLine(";PA5:Backward Key\t(Retrigger)");
                writer.WriteLine(";PA6:Volume Up Key");
                writer.WriteLine(";PA7:Volume Down Key");
                writer.WriteLine(";");
                writer.WriteLine(";Output:");
                writer.WriteLine(";PA8:Busy High\t\t(Voice Playing)");
                writer.WriteLine(";PA9:Busy Low       (Voice Playing)");
                writer.WriteLine(";PA10:Flash 3Hz");
                writer.WriteLine(";PA11:Flash 3Hz");
                writer.WriteLine("");
                writer.WriteLine(";RAM Define:");
                writer.WriteLine(";X0:SPI_Voice_Play_Count");
                writer.WriteLine(";X1:SPI_Voice_Total_Count");
                writer.WriteLine(";R4:HoldKey RAM");
                writer.WriteLine(";R5:FirstPlay RAM");
                writer.WriteLine("");
                writer.WriteLine(";---------------------------------------------------------------------");
                writer.WriteLine("[Option]");
                writer.WriteLine("ICBody = NX12P88A");
                writer.WriteLine("Client = Contoso");
                writer.WriteLine("Voltage = 4.5V");
                writer.WriteLine("High_Clock_Frequency = 32MHz");
                writer.WriteLine("High_Clock_Source = I_HRC");
                writer.WriteLine("Low_Clock_Source = I_LRC");
                writer.WriteLine("LVR = 3.0V");
                writer.WriteLine("");
                // Memory is written with no statements, so on its own it gives Parser no SPI file
                // assignment to check.
                writer.WriteLine("[Memory]");
                writer.WriteLine("");
                writer.WriteLine("[I/O]");
                writer.WriteLine(";      Input Pin");
                writer.WriteLine(";          No.     1     2     3     4     5     6     7     8");
                writer.WriteLine(";          Name  PA.0  PA.1  PA.2  PA.3  PA.4  PA.5  PA.6  PA.7");
                writer.WriteLine(";          Key     TR1   TR2   TR3   TR4   TR5   TR6   TR7   TR8");
                writer.WriteLine(";");
                writer.WriteLine(";      Output Pin");
                writer.WriteLine(";          No.     1     2     3      4     ");
                writer.WriteLine(";          Name    PA.8  PA.9  PA.10  PA.11 ");
                writer.WriteLine(";");
                // There are twelve pin lines: PA.0 to PA.7 are pulled-high inputs and PA.8 to
                // PA.11 are floating outputs, as the header comments list.
                writer.WriteLine("PA.0 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.1 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.2 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.3 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.4 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.5 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.6 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.7 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.8 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.9 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.10 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.11 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("Input_Resistor = [PA.0:weak, PA.1:weak, PA.2:weak, PA.3:weak, PA.4:weak, PA.5:weak, PA.6:weak, PA.7:weak]");
                writer.WriteLine("");
                writer.WriteLine("[Input State]");
                writer.WriteLine("Key1:\tTR1    TR2    TR3/TR3F    TR4/TR4F    TR5    TR6    TR7    TR8");
                // WriteLine of "\n\n" writes two bare line feeds and then the writer's own
                // newline. The blank gaps in this template therefore differ from the CR LF pairs
                // embedded in the other template.
                writer.WriteLine("\n\n");
                writer.WriteLine("[Output State]");
                writer.WriteLine("\n\n");
                writer.WriteLine("[Variable]");
                writer.WriteLine("VAR8: X0, X1, R4, R5");
                writer.WriteLine("\n\n");
                writer.WriteLine("[Subroutine]");
                // Vol=15 equals what ReplaceSubroutineSection writes for the fallback MainVolume
                // of 8 (8 * 2 - 1).
                writer.WriteLine("Initial:X0=0,SPIReadIndex(X1),Vol=15");
                writer.WriteLine("");
                writer.WriteLine("[Path]");
                writer.WriteLine("PowerOn:Initial,PA.8=0, PA.9=1, PA.10=0, PA.11=0, Key1");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA0:On/Off Key (Retrigger)");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Each block from here on is the script label for one trigger named in Key1 (TR1
                // to TR8) and is headed by a comment naming its pin.
                writer.WriteLine("TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output");
                writer.WriteLine("           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                writer.WriteLine("           X0++,                                    ;so,X0 index don't add again,Check X0 = X1");
                writer.WriteLine("           Chk_VC_Equ_TC");
                writer.WriteLine("");
                writer.WriteLine("Stop_voice:Stop,PA.8=0, PA.9=1, PA.10=0, PA.11=0,R5=0?Set_State");
                writer.WriteLine("Set_State :R5=1");
                writer.WriteLine("\n\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA1:Play Key (E/U/I)");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR2 :@voice?Skip,R5!=1?First_Play,               \t;if Voice Play , Play Key Press No Function");
                writer.WriteLine("     R4=2?Chk_VC_Equ_TC,                            ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                writer.WriteLine("     X0++,                                          ;so,X0 index don't add again,Check X0 = X1");
                writer.WriteLine("     Chk_VC_Equ_TC");
                writer.WriteLine("");
                writer.WriteLine("Skip:key1");
                writer.WriteLine("\n\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA2:Play Key (L/H/x)");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR3      :R4=1,SPIPlay(Ch0,X0)&[BG1],");
                writer.WriteLine("          X0++,X0!=X1?Check_PA2_Hold,       \t    \t;if Voice End & X0!= X1,then Check PA2 Key Hold");
                writer.WriteLine("          X0=0,Check_PA2_Hold                    \t;if Voice End & X0= X1 ,then");
                writer.WriteLine("                                                 \t;Reset X0=0 and Check PA2 Key Hold");
                writer.WriteLine("Check_PA2_Hold:R4=1?TR3                          \t;if PA2 Key Hold ,then Play Next Voice");
                writer.WriteLine("");
                writer.WriteLine("TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop \t\t\t\t;if Key Release ,then Stop Voice and Output");
                writer.WriteLine("TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop");
                writer.WriteLine("TR3F_Stop:Stop,PA.8=0, PA.9=1, PA.10=0, PA.11=0");
                writer.WriteLine("\n\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA3:Play Key (E/H/x)");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR4      :SPIPlay(Ch0,X0)&[BG1],TR4F_Stop");
                writer.WriteLine("                                                 \t;Reset X0=0 and Check PA3 Key Hold");
                writer.WriteLine("TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add");
                writer.WriteLine("TR4F_Stop:Stop,PA.8=0, PA.9=1, PA.10=0, PA.11=0");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA4:Forward Key");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR5:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                writer.WriteLine("    R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1");
                writer.WriteLine("    X0++,                                   \t    ;Play Forward Voice");
                writer.WriteLine("    Chk_VC_Equ_TC                                \t;Check X0 = X1");
                writer.WriteLine("\n\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA5:Backward Key");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR6:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                writer.WriteLine("    R4=2?TR6_Dec_1,                                 ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times");
                writer.WriteLine("    X0--,                                   \t    ;Play Backward Voice");
                writer.WriteLine("    Chk_VC_Small_Zero                            \t;Check X0 < 0");
                writer.WriteLine("");
                writer.WriteLine("TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero");
                writer.WriteLine("TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero");
                writer.WriteLine("\n\n\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA6:Volume Up Key");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR7:Vol++,Vol++");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA7:Volume Down Key");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR8     :Vol!=1?Vol_Down                         \t;if Preset Odd Vol  , Dec Vol to Final = 1");
                writer.WriteLine("                                                 \t;if Preset Even Vol , Dec Vol to Final = 0");
                writer.WriteLine("Vol_Down:Vol--,Vol--");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";Check Voice_Count = Total Count");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("Chk_VC_Equ_TC    :R4=0,");
                writer.WriteLine("                  X0!=X1?Voice_Play,             \t;if X0!= X1 ,then Play Voice");
                writer.WriteLine("                  X0=0,Voice_play                \t;if X0 = X1 ,then Reset X0=0 and Play First Voice");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";Check Voice_Count < 0");
                writer.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("Chk_VC_Small_Zero:R4=0,");
                writer.WriteLine("                  X0!=255?Voice_Play,            \t;if X0!= 0 ,then Play Voice");
                writer.WriteLine("                  X0=X1-1,Voice_Play             \t;if X0= 0 ,then");
                writer.WriteLine("                                                 \t;Set X0=X1-1 and Play Final Voice");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";Voice_Play");
                writer.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("Voice_Play:PA.8=1, SPIPlay(Ch0,X0)&[BG1],Stop,PA.8=0, PA.9=1, PA.10=0, PA.11=0    ;Play Voice and Don't Inc X0");
                writer.WriteLine("First_Play:R5=1,R4=0,SPIPlay(Ch0,X0)&[BG1],Stop,PA.8=0, PA.9=1, PA.10=0, PA.11=0");
                writer.WriteLine("\n\n\n");
                // BG1 is the label that every &[BG1] in the script above refers to, and its body
                // ends with its own name.
                writer.WriteLine("[Background1]");
                writer.WriteLine("");
                writer.WriteLine(";----------------------------------------------------------");
                writer.WriteLine(";Flash 3Hz , Busy Hi");
                writer.WriteLine(";----------------------------------------------------------");
                writer.WriteLine("BG1:PA.8=1, PA.9=0, PA.10=1, PA.11=0,delay(0.166),PA.10=0, PA.11=1,delay(0.166),BG1");
                writer.WriteLine("");
                writer.WriteLine("");
                writer.WriteLine("");
            }
        }

        /// <summary>
        /// The same template, shifted to pins PA.2 to PA.13. It has a different ICBody, an extra
        /// Input_Voltage line and CR LF pairs in the blank gaps. Only Export calls it, when
        /// ChipUtils.IsNx12Mor13M is true for the OTP id.
        /// </summary>
        private void WriteNx13Mor12MDefaultFile(string filePath)
        {
            // Same file handling as WriteDefaultFile: the target is truncated or created, and the
            // text is written as UTF-8 with a byte order mark.
            using (var writer = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8))
            {
                writer.WriteLine(";---------------------------------------------------------------------");
                writer.WriteLine(";Input:");
                writer.WriteLine(";PA2:ON/OFF Key \t(Retrigger)");
                writer.WriteLine(";PA3:Play Key\t\t(E/U/I)");
                writer.WriteLine(";PA4:Play Key\t\t(L/H/x)");
                writer.WriteLine(";PA5:Play Key\t\t(E/H/x)");
                writer.WriteLine(";PA6:Forward Key\t(Retrigger)");
                writer.WriteLine(";PA7:Backward Key\t(Retrigger)");
                writer.WriteLine(";PA8:Volume Up Key");
                writer.WriteLine(";PA9:Volume Down Key");
                writer.WriteLine(";");
                writer.WriteLine(";Output:");
                writer.WriteLine(";PA10:Busy High\t\t(Voice Playing)");
                writer.WriteLine(";PA11:Busy Low      (Voice Playing)");
                writer.WriteLine(";PA12:Flash 3Hz");
                writer.WriteLine(";PA13:Flash 3Hz");
                writer.WriteLine("");
                writer.WriteLine(";RAM Define:");
                writer.WriteLine(";X0:SPI_Voice_Play_Count");
                writer.WriteLine(";X1:SPI_Voice_Total_Count");
                writer.WriteLine(";R4:HoldKey RAM");
                writer.WriteLine(";R5:FirstPlay RAM");
                writer.WriteLine("");
                writer.WriteLine(";---------------------------------------------------------------------");
                writer.WriteLine("[Option]");
                writer.WriteLine("ICBody = NX13M55A");
                writer.WriteLine("Client = Contoso");
                writer.WriteLine("Voltage = 4.5V");
                writer.WriteLine("High_Clock_Frequency = 32MHz");
                writer.WriteLine("High_Clock_Source = I_HRC");
                writer.WriteLine("Low_Clock_Source = I_LRC");
                writer.WriteLine("LVR = 3.0V");
                writer.WriteLine("");
                writer.WriteLine("[Memory]");
                writer.WriteLine("");
                writer.WriteLine("");
                writer.WriteLine("[I/O]");
                writer.WriteLine(";  Input Pin");
                writer.WriteLine(";     No.   1     2     3     4     5     6     7     8     ");
                writer.WriteLine(";     Name  PA.2  PA.3  PA.4  PA.5  PA.6  PA.7  PA.8  PA.9  ");
                writer.WriteLine("; ");
                writer.WriteLine(";  Output Pin");
                writer.WriteLine(";     No.   1     2     3     4");
                writer.WriteLine(";     Name  PA.10 PA.11 PA.12 PA.13");
                writer.WriteLine("; ");
                // Inputs are PA.2 to PA.9 and outputs are PA.10 to PA.13. Every pin number in the
                // script below is two higher than in WriteDefaultFile.
                writer.WriteLine("PA.2 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.3 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.4 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.5 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.6 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.7 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.8 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.9 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.10 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.11 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.12 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("PA.13 = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                writer.WriteLine("Input_Resistor = [PA.2:weak, PA.3:weak, PA.4:weak, PA.5:weak, PA.6:weak, PA.7:weak, PA.8:weak, PA.9:weak]");
                // Only this template sets Input_Voltage.
                writer.WriteLine("Input_Voltage = CMOS");
                writer.WriteLine("");
                writer.WriteLine("[Input State]");
                writer.WriteLine("Key1:\tTR1    TR2    TR3/TR3F    TR4/TR4F    TR5    TR6    TR7    TR8");
                // Embeds CR LF pairs, so these gaps use CR LF whatever newline the writer itself
                // appends.
                writer.WriteLine("\r\n\r\n");
                writer.WriteLine("[Output State]");
                writer.WriteLine("\r\n\r\n");
                writer.WriteLine("[Variable]");
                writer.WriteLine("VAR8: X0, X1, R4, R5");
                writer.WriteLine("\r\n\r\n");
                writer.WriteLine("[Subroutine]");
                // Written as "Vol = 15" with spaces, unlike "Vol=15" in the other template.
                // ReplaceSubroutineSection finds the assignment by name in either form.
                writer.WriteLine("Initial:X0=0,SPIReadIndex(X1),Vol = 15");
                writer.WriteLine("");
                writer.WriteLine("[Path]");
                writer.WriteLine("PowerOn:Initial,PA.10=0, PA.11=1, PA.12=0, PA.13=0, Key1");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA2:On/Off Key (Retrigger)");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output");
                writer.WriteLine("           R4=2?Chk_VC_Equ_TC,                      ;if PA4/PA5 Before Trigger , mean X0 index has been added (R4=2)");
                writer.WriteLine("           X0++,                                    ;so,X0 index don't add again,Check X0 = X1");
                writer.WriteLine("           Chk_VC_Equ_TC");
                writer.WriteLine("");
                writer.WriteLine("Stop_voice:Stop,PA.10=0, PA.11=1, PA.12=0, PA.13=0,R5=0?Set_State");
                writer.WriteLine("Set_State :R5=1");
                writer.WriteLine("\r\n\r\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA3:Play Key (E/U/I)");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR2 :@voice?Skip,R5!=1?First_Play,               \t;if Voice Play , Play Key Press No Function");
                writer.WriteLine("     R4=2?Chk_VC_Equ_TC,                            ;if PA4/PA5 Before Trigger , mean X0 index has been added (R4=2)");
                writer.WriteLine("     X0++,                                          ;so,X0 index don't add again,Check X0 = X1");
                writer.WriteLine("     Chk_VC_Equ_TC");
                writer.WriteLine("");
                writer.WriteLine("Skip:key1");
                writer.WriteLine("\r\n\r\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA4:Play Key (L/H/x)");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR3      :R4=1,SPIPlay(Ch0,X0)&[BG1],");
                writer.WriteLine("          X0++,X0!=X1?Check_PA4_Hold,       \t    ;if Voice End & X0!= X1,then Check PA2 Key Hold");
                writer.WriteLine("          X0=0,Check_PA4_Hold                    \t;if Voice End & X0= X1 ,then");
                writer.WriteLine("                                                 \t;Reset X0=0 and Check PA4 Key Hold");
                writer.WriteLine("Check_PA4_Hold:R4=1?TR3                          \t;if PA4 Key Hold ,then Play Next Voice");
                writer.WriteLine("");
                writer.WriteLine("TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop \t\t\t\t;if Key Release ,then Stop Voice and Output");
                writer.WriteLine("TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop");
                writer.WriteLine("TR3F_Stop:Stop,PA.10=0, PA.11=1, PA.12=0, PA.13=0");
                writer.WriteLine("\r\n\r\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA5:Play Key (E/H/x)");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR4      :SPIPlay(Ch0,X0)&[BG1],TR4F_Stop");
                writer.WriteLine("                                                 \t     ;Reset X0=0 and Check PA5 Key Hold");
                writer.WriteLine("TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add");
                writer.WriteLine("TR4F_Stop:Stop,PA.10=0, PA.11=1, PA.12=0, PA.13=0");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA6:Forward Key");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR5:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                writer.WriteLine("    R4=2?Chk_VC_Equ_TC,                             ;if PA4/PA5 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1");
                writer.WriteLine("    X0++,                                   \t    ;Play Forward Voice");
                writer.WriteLine("    Chk_VC_Equ_TC                                \t;Check X0 = X1");
                writer.WriteLine("\r\n\r\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA7:Backward Key");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR6:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                writer.WriteLine("    R4=2?TR6_Dec_1,                                 ;if PA4/PA5 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times");
                writer.WriteLine("    X0--,                                   \t    ;Play Backward Voice");
                writer.WriteLine("    Chk_VC_Small_Zero                            \t;Check X0 < 0");
                writer.WriteLine("");
                writer.WriteLine("TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero");
                writer.WriteLine("TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero");
                writer.WriteLine("\r\n");
                writer.WriteLine("\r\n");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA8:Volume Up Key");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR7:Vol++,Vol++");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";PA9:Volume Down Key");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("TR8     :Vol!=1?Vol_Down                         \t;if Preset Odd Vol  , Dec Vol to Final = 1");
                writer.WriteLine("                                                 \t;if Preset Even Vol , Dec Vol to Final = 0");
                writer.WriteLine("Vol_Down:Vol--,Vol--");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";Check Voice_Count = Total Count");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("Chk_VC_Equ_TC    :R4=0,");
                writer.WriteLine("                  X0!=X1?Voice_Play,             \t;if X0!= X1 ,then Play Voice");
                writer.WriteLine("                  X0=0,Voice_play                \t;if X0 = X1 ,then Reset X0=0 and Play First Voice");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";Check Voice_Count < 0");
                writer.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("Chk_VC_Small_Zero:R4=0,");
                writer.WriteLine("                  X0!=255?Voice_Play,            \t;if X0!= 0 ,then Play Voice");
                writer.WriteLine("                  X0=X1-1,Voice_Play             \t;if X0= 0 ,then");
                writer.WriteLine("                                                 \t;Set X0=X1-1 and Play Final Voice");
                writer.WriteLine("");
                writer.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine(";Voice_Play");
                writer.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                writer.WriteLine("Voice_Play:PA.10=1,SPIPlay(Ch0,X0)&[BG1],Stop,PA.10=0, PA.11=1, PA.12=0, PA.13=0    ;Play Voice and Don't Inc X0");
                writer.WriteLine("First_Play:R5=1,R4=0,SPIPlay(Ch0,X0)&[BG1],Stop,PA.10=0, PA.11=1, PA.12=0, PA.13=0");
                writer.WriteLine("\r\n\r\n\r\n");
                writer.WriteLine("[Background1]");
                writer.WriteLine("");
                writer.WriteLine(";----------------------------------------------------------");
                writer.WriteLine(";Flash 3Hz , Busy Hi");
                writer.WriteLine(";----------------------------------------------------------");
                // Unlike WriteDefaultFile, no blank lines follow BG1, so the file ends with this
                // line's newline.
                writer.WriteLine("BG1:PA.10=1, PA.11=0, PA.12=1, PA.13=0,delay(0.166),PA.12=0, PA.13=1,delay(0.166),BG1");
            }
        }
    }
}
