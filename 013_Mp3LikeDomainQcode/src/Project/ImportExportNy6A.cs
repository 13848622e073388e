/*
 * Exports and imports Ny6A-family script projects that are stored encrypted at the config path.
 * Export makes sure a template exists there, decrypts it, and hands the decrypted copy to
 * ExportFile. ExportFile parses it, queues edits for the Option, Voice File, MelodyDatabase,
 * Subroutine and Path sections into one list, applies them all in a single ComplexReplace call,
 * and writes the result as UTF-8. Import overwrites the config path either with the default
 * template or with a chosen script, then re-encrypts it. Parser checks that a script targets the
 * Ny6A family and that every melody entry names an existing file.
 */
using ICSharpCode.AvalonEdit.Document;
using Mp3Like.Domain.Qcode.Project.ExportQcData;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Refactor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Mp3Like.Domain.Qcode.Project
{
    /// <summary>
    /// Ny6A implementation of the base import/export flow. It reads its config path and
    /// ProjectDirectory from the base class and adds the Ny6A option rules and two built-in
    /// templates.
    /// </summary>
    public sealed class ImportExportNy6A : AbstractImportExportQc
    {
        /// <summary>
        /// 匯出專案
        /// </summary>
        /// <param name="config">專案檔資料</param>
        /// <param name="filePath">匯出專案路徑</param>
        /// <returns></returns>
        public override ExportProjectResult Export(ProjectConfig config, string filePath)
        {
            // Any exception from the steps below, such as a missing ProjectFilePath key or an I/O
            // error, ends in the catch and is reported as a failed export.
            try
            {
                // The OTP id is used here only to choose which template to write.
                NyOtpId otpId = config.OtpId;

                //檢查原先檔案是否存在，或是是否為空白檔案，皆須重新產生檔案
                string configPath = this.GetConfigPath();
                // string.Compare with OrdinalIgnoreCase returning 0 means "Default" or "DEFAULT"
                // also match. When the project path is "default", the template is rewritten even
                // if a non-empty config file already exists, so its earlier content is replaced. A
                // missing or empty file also gets a fresh template.
                if (string.Compare(config.ToolConfig.ProjectFilePath[NyChipFamily.Ny6A], "default", StringComparison.OrdinalIgnoreCase) == 0 || !File.Exists(configPath) || this.IsEmptyFile(configPath))
                {
                    // NY6PA chips get the NY6P025A template, which has no output pins, Output
                    // State or background routine. Every other chip gets the NY6C345A template.
                    if (ChipUtils.IsNy6PA(otpId))
                    {
                        this.WriteNy6PADefaultFile(configPath);
                    }
                    else
                    {
                        this.WriteDefaultFile(configPath);
                    }
                    // A template is written in plain text and encrypted at once. This way the file
                    // on disk is always encrypted before the unconditional decrypt step below.
                    FileUtility.EncryptFile(configPath);
                }

                //解密qc檔
                string result;
                // The decrypt output in result is handed to ExportFile. ExportFile parses it and
                // deletes it as a file before returning.
                FileUtility.DecryptFile(configPath, out result);

                // On success, ResourcePath carries the resource names gathered while rewriting the
                // sections.
                return this.ExportFile(config, result, filePath);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // Only IsExport is set here, so ResourcePath keeps its default value on this path.
                return new ExportProjectResult
                {
                    IsExport = false
                };
            }
        }


        /// <summary>
        /// 匯入檔案
        /// </summary>
        /// <param name="filePath">專案路徑</param>
        /// <returns></returns>
        public override bool Import(string filePath)
        {
            // Every failure, including the missing-directory check below, makes Import return
            // false instead of throwing.
            try
            {
                // Both branches write to this path and then encrypt it in place.
                string qcFilePath = this.GetConfigPath();

                string directory = this.ProjectDirectory;
                // The project directory is required even in the "default" branch, because that
                // branch deletes it.
                if (string.IsNullOrEmpty(directory))
                {
                    // The exception is thrown on purpose so that the catch below turns it into a
                    // false result.
                    throw new NullReferenceException("Project Directory path is not exist");
                }

                // The same case-insensitive "default" test as in Export resets the project. This
                // branch always uses the WriteDefaultFile template, whatever the chip.
                if (string.Compare(filePath, "default", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.WriteDefaultFile(qcFilePath);
                    // The whole project directory is removed after the template has been written.
                    DirectoryUtils.DeleteDirectory(directory);
                }
                else
                {
                    // 取得編者器資料
                    TextDocument textEditorDocument = base.GetTextEditorDocument(filePath);
                    // 解析原始檔案
                    QCodeCodeCompilationUnit oldUnit = base.ParseDocument(textEditorDocument);

                    // This runs before the script text is written, so an exception here leaves the
                    // config file as it was.
                    this.ImportMelodyFile(filePath, directory, oldUnit);

                    // 寫入匯入檔案
                    using (StreamWriter streamWriter = new StreamWriter(qcFilePath, false))
                    {
                        streamWriter.Write(textEditorDocument.Text);
                    }
                }

                // Both branches end with the file encrypted, which Export relies on when it
                // decrypts unconditionally.
                FileUtility.EncryptFile(qcFilePath);
                return true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Returns true only when the script parses, its chip type name contains the Ny6A family
        /// string, and each melody statement resolves to an existing file. Otherwise errorMsg holds
        /// a formatted dictionary message.
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg)
        {
            // This enum string serves twice: as the substring the parsed chip type must contain,
            // and as the argument of the error message.
            string errorChipInfo = EnumUtils.GetString(NyChipFamily.Ny6A);
            string sectionNameMelody = MelodyDatabaseSectionName;
            try
            {
                errorMsg = string.Empty;
                // Besides the parse information, the parser itself is returned, because its
                // compile unit is needed for the melody check.
                ParseInformation information = this.GetParserInformation(filePath, out QCodeParser qcParser);

                // The test uses Contains on the chip type's name, so any chip type whose name
                // includes the family string passes. A null result from parsing is treated the
                // same as a wrong chip.
                if (information == null || !information.CurrentChip.ChipType.ToString().Contains(errorChipInfo))
                {
                    // Message 14 is formatted with the family name. The catch below reuses the
                    // same message.
                    string msg = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(14);
                    errorMsg = string.Format(msg, errorChipInfo);
                    return false;
                }

                // 判斷語音檔是否存在
                QCodeCodeCompilationUnit qcCompileUnit = qcParser.CompileUnit as QCodeCodeCompilationUnit;
                CodeSection melodyCodeSection = null;
                if (qcCompileUnit != null)
                {
                    // If the section indexer throws for a missing name, the catch reports it with
                    // the chip-type message rather than a melody message.
                    melodyCodeSection = qcCompileUnit.Sections[sectionNameMelody];
                }

                // A missing or empty MelodyDatabase section means there is nothing to check, so
                // the script passes.
                if (melodyCodeSection != null && melodyCodeSection.Statements.Count != 0)
                {
                    IEnumerable<CodeExpressionStatement> melodyDatabaseItems = melodyCodeSection.Statements.OfType<CodeExpressionStatement>();
                    bool isFileExist = true;
                    foreach (CodeExpressionStatement item in melodyDatabaseItems)
                    {
                        // The statement's text is taken as the file name. A relative name is
                        // resolved against the script's own folder, so with a script at
                        // proj\song.qc, the entry mel\a.mid is looked up as proj\mel\a.mid.
                        string fileName = item.ToString();
                        string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(Path.GetDirectoryName(filePath), fileName);
                        if (!File.Exists(path))
                        {
                            isFileExist = false;
                            // The loop stops at the first missing file. The message that follows
                            // does not name which file was missing.
                            break;
                        }
                    }

                    if (!isFileExist)
                    {
                        // Message 15 is formatted with the fixed word "Melody".
                        string msg = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(15);
                        errorMsg = string.Format(msg, "Melody");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // Any parse or I/O exception is reported with the chip-type message, which is
                // indistinguishable from a real chip mismatch.
                string msg = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(14);
                errorMsg = string.Format(msg, errorChipInfo);
                return false;
            }
        }

        /// <summary>
        /// 匯出檔案
        /// </summary>
        /// <param name="config">專案檔</param>
        /// <param name="decryptFilePath">解密後的QC檔</param>
        /// <param name="qcFilePath">匯出檔案路徑</param>
        /// <returns></returns>
        private ExportProjectResult ExportFile(ProjectConfig config, string decryptFilePath, string qcFilePath)
        {
            // 記錄 Voice File Name
            List<string> sourceFile = new List<string>();
            // This stays false unless every step, including writing the output file, completes.
            bool isExport = false;

            try
            {
                // 取得取代資訊的Queue
                List<IComplexReplaceItem> replaceItems = new List<IComplexReplaceItem>();

                // 建置QC檔資訊
                QCodeInfo qCodeInfo = GetQCodeInfo(decryptFilePath);

                // "Large" is passed down, as the NY5 and IxbeZo exports do. Where a PwmCurrent option
                // already exists, it is replaced with this value.
                string pwmString = "Large";
                // The directory is checked before any edits are queued. A missing directory goes
                // to the catch, and the method reports IsExport false.
                string projectDirectory = ProjectDirectory;
                if (string.IsNullOrEmpty(projectDirectory))
                {
                    throw new NullReferenceException("Project Directory path is not exist");
                }

                // When the parsed editor document is null, no section edits are queued, and
                // ComplexReplace receives an empty list.
                if (qCodeInfo.QCodeTextEditorDocument != null)
                {
                    // 開始取代Option區塊
                    this.ReplaceOptionsSection(qCodeInfo, config, replaceItems, pwmString, ref sourceFile);

                    // 開始取代VoiceFiles區塊
                    this.ReplaceAudioFilesSection(qCodeInfo, config, replaceItems, NyChipFamily.Ny6A);

                    // 開始取代MelodyDatabase區塊
                    string qcFileDirectory = Path.GetDirectoryName(qcFilePath);
                    // sourceFile is passed by ref here and into the Option step. Whatever these
                    // steps add becomes ResourcePath in the result. The MelodyDatabase step gets
                    // both the export destination folder and the project directory.
                    this.ReplaceMelodyDatabaseSection(qCodeInfo, config, replaceItems, ref sourceFile, qcFileDirectory, projectDirectory);

                    // 開始取代Subroutine區塊
                    ReplaceSubroutineSection(qCodeInfo, config, replaceItems);

                    // 開始取代Path區塊
                    ReplacePathSection(qCodeInfo, config, replaceItems);

                    // 更新UpDateView
                    qCodeInfo.QCodeTextEditorDocument.UpdateView();
                }

                // All queued replace, append and insert items are applied together, after every
                // section has queued its items. The Replace steps only add to replaceItems and do
                // not edit the text themselves.
                ComplexReplace(qCodeInfo.QCodeTextEditorDocument, replaceItems);

                // 寫入Export檔案
                using (StreamWriter streamWriter = new StreamWriter(qcFilePath, false, Encoding.UTF8))
                {
                    // Writes the TextEditorDocument text to the destination as UTF-8, overwriting
                    // any existing file because append is false.
                    streamWriter.Write(qCodeInfo.TextEditorDocument.Text);
                }

                isExport = true;
            }
            catch (Exception)
            {
                // On failure the decrypted copy is removed, and the result reports IsExport false.
                FileUtility.DeleteFile(decryptFilePath);
                isExport = false;
            }
            finally
            {
                // The finally block runs on success as well, so the decrypted plain-text copy does
                // not outlive this call.
                FileUtility.DeleteFile(decryptFilePath);
            }

            // ResourcePath holds whatever was collected before any failure, even when isExport is
            // false.
            return new ExportProjectResult
            {
                IsExport = isExport,
                ResourcePath = sourceFile
            };
        }

        /// <summary>
        /// Queues the Option-section edits for Ny6A. ICBody is replaced or appended with the value
        /// derived from the project's OTP id. PwmCurrent is replaced only if it already exists.
        /// VoiceOutput = PWM is appended in one case. If no Option section exists, a new one
        /// containing only ICBody is inserted.
        /// </summary>
        protected override void ReplaceOptionsSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems, string pwmString, ref List<string> sourceFile, string directoryPath = "", string projectDirectory = "")
        {
            QCodeInfo qcInfo = qCodeInfo;
            ProjectConfig projectSetting = projectConfig;
            // The project's NyOtpId is converted to the core OtpId, then turned into the text used
            // as the ICBody value.
            ChipUtils chipUtils = new ChipUtils();
            Quaneno.Core.OtpId otpId = chipUtils.ConvertOtpId(projectSetting.OtpId);
            string otpIdValue = chipUtils.GetAssignIcBody(otpId);
            string pwm = pwmString;
            // Section Option
            CodeSection sectionOption;
            if (this.FindSection(qcInfo.QCodeCodeCompilationUnit, OptionSectionName, out sectionOption))
            {
                // 有找到Section Options的區塊
                // 取代原本的ICBody
                CodeStatement codeOtpIdStatement;
                // An existing ICBody statement is replaced rather than duplicated.
                if (this.FindStatementInSectionByName(sectionOption, IcBodyName, out codeOtpIdStatement))
                {
                    // 取代Statement
                    CodeVariableAssignStatement newOtpIdStatement = CodeGenerator.CreateOption(IcBodyName, otpIdValue);

                    ReplaceCodeItem replaceItem = new ReplaceCodeItem(qcInfo.QCodeTextEditorDocument, codeOtpIdStatement, newOtpIdStatement);

                    replaceItems.Add(replaceItem);
                }
                else
                {
                    // If there is no ICBody statement, one is appended to the end of the existing
                    // Option section.
                    CodeVariableAssignStatement newOtpIdStatement = CodeGenerator.CreateOption(IcBodyName, otpIdValue);

                    AppendCodeItem appendItem = new AppendCodeItem(qcInfo.QCodeTextEditorDocument, sectionOption, newOtpIdStatement);

                    replaceItems.Add(appendItem);
                }

                // 取代原本的PwmCurrent
                CodeStatement codePwmStatement;
                // There is no else branch, so PwmCurrent is never added when the script lacks it.
                if (this.FindStatementInSectionByName(sectionOption, PwmCurrentName, out codePwmStatement))
                {
                    // 取代Statement
                    CodeVariableAssignStatement newPwmStatement = CodeGenerator.CreateOption(PwmCurrentName, pwm);

                    ReplaceCodeItem replaceItem = new ReplaceCodeItem(qcInfo.QCodeTextEditorDocument, codePwmStatement, newPwmStatement);

                    replaceItems.Add(replaceItem);
                }

                // 增加Voice Type PWM
                CodeStatement voiceOutputStatement;
                // VoiceOutput is only considered when the chip is one IsNy6PNotSupportDAC accepts
                // and the project path is "default". In practice that means the template written
                // by Export.
                if (ChipUtils.IsNy6PNotSupportDAC(projectConfig.OtpId) && string.Compare(projectConfig.ToolConfig.ProjectFilePath[NyChipFamily.Ny6A], "default", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The append happens only when no VoiceOutput statement exists, so a script's
                    // own setting is kept.
                    if (!this.FindStatementInSectionByName(sectionOption, VoiceOutputName, out voiceOutputStatement))
                    {
                        CodeVariableAssignStatement newotpIdStatement = CodeGenerator.CreateOption(VoiceOutputName, "PWM");

                        AppendCodeItem appendItem = new AppendCodeItem(qcInfo.QCodeTextEditorDocument, sectionOption, newotpIdStatement);

                        replaceItems.Add(appendItem);
                    }
                }
            }
            else
            {
                // 沒找到Section Option的區塊
                // 建立新的Section和Statment
                sectionOption = CodeGenerator.CreateSection(OptionSectionName);
                CodeVariableAssignStatement newotpIdStatement = CodeGenerator.CreateOption(IcBodyName, otpIdValue);
                sectionOption.Statements.Add(newotpIdStatement);

                // 增加Insert Code
                InsertCodeEndItem insertItem = new InsertCodeEndItem(qcInfo.QCodeTextEditorDocument, sectionOption);
                // The new section is queued as an end insertion and is applied with the other
                // items in ComplexReplace.
                replaceItems.Add(insertItem);
            }
        }

        /// <summary>
        /// Writes the NY6C345A template line by line. FileMode.Create truncates any existing file,
        /// and Encoding.UTF8 makes the writer emit a byte-order mark. Export encrypts the result
        /// afterwards, and Import encrypts it at its end.
        /// </summary>
        protected override void WriteDefaultFile(string filePath)
        {
            using (StreamWriter streamWriter = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8))
            {
                streamWriter.WriteLine(";---------------------------------------------------------------------");
                streamWriter.WriteLine(";Input:");
                streamWriter.WriteLine(";PA0:ON/OFF Key \t(Retrigger)");
                streamWriter.WriteLine(";PA1:Play Key\t\t(E/U/I)");
                streamWriter.WriteLine(";PA2:Play Key\t\t(L/H/x)");
                streamWriter.WriteLine(";PA3:Play Key\t\t(E/H/x)");
                streamWriter.WriteLine(";PB0:Forward Key\t(Retrigger)");
                streamWriter.WriteLine(";PB1:Backward Key\t(Retrigger)");
                streamWriter.WriteLine(";PB2:Volume Up Key");
                streamWriter.WriteLine(";PB3:Volume Down Key");
                streamWriter.WriteLine(";");
                streamWriter.WriteLine(";Output:");
                streamWriter.WriteLine(";PC0:Busy High\t\t(Voice Playing)");
                streamWriter.WriteLine(";PC1:Busy Low       (Voice Playing)");
                streamWriter.WriteLine(";PC1:Flash 3Hz");
                streamWriter.WriteLine(";PC2:Flash 3Hz");
                streamWriter.WriteLine(";PD0:FD 3/4 Sink");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";RAM Define:");
                streamWriter.WriteLine(";X0:Voice_Play_Count");
                streamWriter.WriteLine(";X1:Voice_Total_Count");
                streamWriter.WriteLine(";R4:HoldKey RAM");
                streamWriter.WriteLine(";R5:FirstPlay RAM");
                streamWriter.WriteLine("");

                streamWriter.WriteLine(";---------------------------------------------------------------------");
                // Export later replaces this ICBody value with the one derived from the project's
                // OTP id.
                streamWriter.WriteLine("[Option]");

                streamWriter.WriteLine("ICBody = NY6C345A");
                streamWriter.WriteLine("Client = Quaneno");
                streamWriter.WriteLine("Voltage = 3.0V");
                streamWriter.WriteLine("FD = 3/4S");
                streamWriter.WriteLine("");

                // The Voice File section is left empty here; the voice-file replacement step on
                // export is given this section to rewrite.
                streamWriter.WriteLine("[Voice File]");
                streamWriter.WriteLine("");

                streamWriter.WriteLine("[I/O]");
                streamWriter.WriteLine(";      Input Pin");
                streamWriter.WriteLine(";          No.     1     2     3     4     5     6     7     8");
                streamWriter.WriteLine(";          Name    PA0   PA1   PA2   PA3   PB0   PB1   PB2   PB3");
                streamWriter.WriteLine(";          Key     TR1   TR2   TR3   TR4   TR5   TR6   TR7   TR8");
                streamWriter.WriteLine(";");
                streamWriter.WriteLine(";      Output Pin");
                streamWriter.WriteLine(";          No.     1     2     3     4     5     6     7");
                streamWriter.WriteLine(";          Name    PC0   PC1   PC2   PC3   PD0   PD1   PD2");
                streamWriter.WriteLine(";");
                // All eight inputs, PA.0 to PB.3, are pull-high and trigger on low. They map in
                // order to keys TR1 to TR8, as the table above shows.
                streamWriter.WriteLine("PA.0 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                streamWriter.WriteLine("PA.1 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                streamWriter.WriteLine("PA.2 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                streamWriter.WriteLine("PA.3 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                streamWriter.WriteLine("PB.0 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                streamWriter.WriteLine("PB.1 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                streamWriter.WriteLine("PB.2 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                streamWriter.WriteLine("PB.3 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");

                streamWriter.WriteLine("Input_Resistor = weak");
                streamWriter.WriteLine("");

                streamWriter.WriteLine("[Input State]");
                streamWriter.WriteLine("Key1:\tTR1    TR2    TR3/TR3F    TR4/TR4F    TR5    TR6    TR7    TR8");
                // WriteLine("\n\n") emits two bare \n characters followed by the writer's NewLine.
                // The template therefore mixes line-ending styles on platforms whose NewLine is
                // \r\n.
                streamWriter.WriteLine("\n\n");
                streamWriter.WriteLine("[Output State]");
                streamWriter.WriteLine("Out1:\tX    X    X    X    FD    X    X");
                streamWriter.WriteLine("\n\n");
                streamWriter.WriteLine("[Subroutine]");
                streamWriter.WriteLine(";Set Parameter");
                streamWriter.WriteLine(";1. Voice_Total_Count (X1)");
                streamWriter.WriteLine(";2. Volume");
                streamWriter.WriteLine(";3. Channel Voice Output");
                // Initial sets X0, the play index, to 0 and X1, the total voice count, to 5. With
                // X1 = 5, X0 cycles through 0 to 4.
                streamWriter.WriteLine("Initial:X0=0,X1=5,Vol=15");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("[Path]");
                // At power-on the script runs Initial, drives PC to [0 0 1 0], applies Out1, and
                // then waits on Key1.
                streamWriter.WriteLine("PowerOn:Initial,PC=[0 0 1 0],Out1,Key1  ;X0:Voice_Play_Count");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PA0:On/Off Key (Retrigger)");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR1 stops a playing voice. On the first press, when R5 is not 1, it plays voice
                // X0 unchanged. Otherwise it advances X0, unless R4 = 2 shows a PA2/PA3 release
                // already advanced it.
                streamWriter.WriteLine("TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output");
                streamWriter.WriteLine("           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                streamWriter.WriteLine("           X0++,                                    ;so,X0 index don't add again,Check X0 = X1");
                streamWriter.WriteLine("           Chk_VC_Equ_TC");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("Stop_voice:Stop,PC=[0 0 1 0],R5=0?Set_State");
                streamWriter.WriteLine("Set_State :R5=1");
                streamWriter.WriteLine("\n\n");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PA1:Play Key (E/U/I)");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine("TR2 :@voice?Skip,R5!=1?First_Play,               \t;if Voice Play , Play Key Press No Function");
                streamWriter.WriteLine("     R4=2?Chk_VC_Equ_TC,                            ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                streamWriter.WriteLine("     X0++,                                          ;so,X0 index don't add again,Check X0 = X1");
                streamWriter.WriteLine("     Chk_VC_Equ_TC");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("Skip:key1");
                streamWriter.WriteLine("\n\n");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PA2:Play Key (L/H/x)");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR3 plays while held, with R4 = 1. After each voice X0 steps forward, wrapping
                // to 0 when it reaches X1, and Check_PA2_Hold repeats TR3 while R4 is still 1.
                streamWriter.WriteLine("TR3      :R4=1,PlayV(Ch0,X0)&[BG1],");
                streamWriter.WriteLine("          X0++,X0!=X1?Check_PA2_Hold,       \t    \t;if Voice End & X0!= X1,then Check PA2 Key Hold");
                streamWriter.WriteLine("          X0=0,Check_PA2_Hold                    \t;if Voice End & X0= X1 ,then");
                streamWriter.WriteLine("                                                 \t;Reset X0=0 and Check PA2 Key Hold");
                streamWriter.WriteLine("Check_PA2_Hold:R4=1?TR3                          \t;if PA2 Key Hold ,then Play Next Voice");
                streamWriter.WriteLine("");
                // TR3F, the release handler, marks R4 = 2 and advances X0 if a voice was still
                // playing. The next TR1, TR2 or TR5 press sees R4 = 2 and does not advance X0 a
                // second time.
                streamWriter.WriteLine("TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop \t\t\t\t;if Key Release ,then Stop Voice and Output");
                streamWriter.WriteLine("TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop");
                streamWriter.WriteLine("TR3F_Stop:Stop,PC=[0 0 1 0]");
                streamWriter.WriteLine("\n\n");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PA3:Play Key (E/H/x)");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine("TR4      :PlayV(Ch0,X0)&[BG1],TR4F_Stop");
                streamWriter.WriteLine("                                                 \t;Reset X0=0 and Check PA3 Key Hold");
                streamWriter.WriteLine("TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add");
                streamWriter.WriteLine("TR4F_Stop:Stop,PC=[0 0 1 0]");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PB0:Forward Key");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine("TR5:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                streamWriter.WriteLine("    R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1");
                streamWriter.WriteLine("    X0++,                                   \t    ;Play Forward Voice");
                streamWriter.WriteLine("    Chk_VC_Equ_TC                                \t;Check X0 = X1");
                streamWriter.WriteLine("\n\n");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PB1:Backward Key");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine("TR6:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                // After a PA2/PA3 release has already advanced X0, the backward key must step back
                // twice. TR6_Dec_1 and TR6_Dec_2 handle the case where the first decrement wraps.
                streamWriter.WriteLine("    R4=2?TR6_Dec_1,                                 \t ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times");
                streamWriter.WriteLine("    X0--,                                   \t    ;Play Backward Voice");
                streamWriter.WriteLine("    Chk_VC_Small_Zero                            \t;Check X0 < 0");
                streamWriter.WriteLine("");
                // The script treats X0 = 255 as "below zero". For example, with X0 = 0 and X1 = 5,
                // X0-- gives 255, and Chk_VC_Small_Zero sets X0 = 4 and plays the last voice.
                streamWriter.WriteLine("TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero");
                streamWriter.WriteLine("TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero");
                streamWriter.WriteLine("\n\n\n");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PB2:Volume Up Key");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Each volume key press changes Vol by 2.
                streamWriter.WriteLine("TR7:Vol++,Vol++");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PB3:Volume Down Key");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Volume down stops when Vol is 1. For example, a preset of 15 steps down 13, 11,
                // … 1 and then stays there.
                streamWriter.WriteLine("TR8     :Vol!=1?Vol_Down                         \t;if Preset Odd Vol  , Dec Vol to Final = 1");
                streamWriter.WriteLine("                                                 \t;if Preset Even Vol , Dec Vol to Final = 0");
                streamWriter.WriteLine("Vol_Down:Vol--,Vol--");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";Check Vocie_Count = Total Count");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Chk_VC_Equ_TC clears R4 and wraps X0 to 0 once it equals X1. For example, X0 = 5
                // with X1 = 5 plays voice 0.
                streamWriter.WriteLine("Chk_VC_Equ_TC    :R4=0,");
                streamWriter.WriteLine("                  X0!=X1?Voice_Play,             \t;if X0!= X1 ,then Play Voice");
                streamWriter.WriteLine("                  X0=0,Voice_play                \t;if X0 = X1 ,then Reset X0=0 and Play First Voice");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";Check Vocie_Count < 0");
                streamWriter.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine("Chk_VC_Small_Zero:R4=0,");
                streamWriter.WriteLine("                  X0!=255?Voice_Play,            \t;if X0!= 0 ,then Play Voice");
                streamWriter.WriteLine("                  X0=X1-1,Voice_Play             \t;if X0= 0 ,then");
                streamWriter.WriteLine("                                                 \t;Set X0=X1-1 and Play Final Voice");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";Voice_Play");
                streamWriter.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                // Voice_Play plays voice X0 with background BG1 running, then stops and restores
                // PC. It does not change X0.
                streamWriter.WriteLine("Voice_Play:PlayV(Ch0,X0)&[BG1],Stop,PC=[0 0 1 0]    ;Play Voice and Don't Inc X0");
                streamWriter.WriteLine("First_Play:R5=1,R4=0,PlayV(Ch0,X0)&[BG1],Stop,PC=[0 0 1 0]");
                streamWriter.WriteLine("\n\n\n");
                streamWriter.WriteLine("[Background1]");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";----------------------------------------------------------");
                streamWriter.WriteLine(";Flash 3Hz , Busy Hi");
                streamWriter.WriteLine(";----------------------------------------------------------");
                // BG1 loops forever, alternating PC between two patterns with a 0.166 delay
                // between them, while a voice plays.
                streamWriter.WriteLine("BG1:PC=[0 1 0 1],delay(0.166),PC=[1 0 0 1],delay(0.166),BG1");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("");
            }
        }

        /// <summary>
        /// Writes the NY6P025A template for NY6PA chips. It follows the same key scheme as
        /// WriteDefaultFile, with these differences: there is no FD option, no output pins and an
        /// empty Output State; PowerOn has no PC or Out1; X1 starts at 1; PlayV runs without
        /// &amp;[BG1]; Stop leaves PC alone; and Background1 is empty.
        /// </summary>
        private void WriteNy6PADefaultFile(string filePath)
        {
            using (StreamWriter sw = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8))
            {
                // The template is one verbatim string, so its tabs and line breaks are written
                // exactly as stored in this source file. WriteLine adds one NewLine after the
                // closing [Background1] line.
                sw.WriteLine(@";---------------------------------------------------------------------
;Input:
;PA0:ON/OFF Key 	(Retrigger)
;PA1:Play Key		(E/U/I)
;PA2:Play Key		(L/H/x)
;PA3:Play Key		(E/H/x)
;PB0:Forward Key	(Retrigger)
;PB1:Backward Key	(Retrigger)
;PB2:Volume Up Key
;PB3:Volume Down Key
;
;RAM Define:
;X0:Voice_Play_Count
;X1:Voice_Total_Count
;R4:HoldKey RAM
;R5:FirstPlay RAM

;---------------------------------------------------------------------
[Option]
ICBody = NY6P025A
Client = Quaneno
Voltage = 3.0V

[Voice File]


[I/O]
;      Input Pin
;          No.     1     2     3     4     5     6     7     8
;          Name    PA0   PA1   PA2   PA3   PB0   PB1   PB2   PB3
;          Key     TR1   TR2   TR3   TR4   TR5   TR6   TR7   TR8
;
PA.0 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]
PA.1 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]
PA.2 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]
PA.3 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]
PB.0 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]
PB.1 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]
PB.2 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]
PB.3 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]
Input_Resistor = weak

[Input State]
Key1:	TR1    TR2    TR3/TR3F    TR4/TR4F    TR5    TR6    TR7    TR8



[Output State]



[Subroutine]
;Set Parameter
;1. Voice_Total_Count (X1)
;2. Volume
;3. Channel Voice Output
Initial:X0 = 0,X1 = 1,Vol = 15

[Path]
PowerOn:Initial,Key1  ;X0:Voice_Play_Count

;--------------------------------------------------------------------------------------------------------------------------------------------
;PA0:On/Off Key (Retrigger)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice
           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)
           X0++,                                    ;so,X0 index don't add again,Check X0 = X1
           Chk_VC_Equ_TC

Stop_voice:Stop,R5=0?Set_State
Set_State :R5=1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA1:Play Key (E/U/I)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR2 :@voice?Skip,R5!=1?First_Play,               	;if Voice Play , Play Key Press No Function
     R4=2?Chk_VC_Equ_TC,                            ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)
     X0++,                                          ;so,X0 index don't add again,Check X0 = X1
     Chk_VC_Equ_TC

Skip:key1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA2:Play Key (L/H/x)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR3      :R4=1,PlayV(Ch0,X0),
          X0++,X0!=X1?Check_PA2_Hold,       	    	;if Voice End & X0!= X1,then Check PA2 Key Hold
          X0=0,Check_PA2_Hold                    	;if Voice End & X0= X1 ,then
                                                 	;Reset X0=0 and Check PA2 Key Hold
Check_PA2_Hold:R4=1?TR3                          	;if PA2 Key Hold ,then Play Next Voice

TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop 				;if Key Release ,then Stop Voice
TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop
TR3F_Stop:Stop



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA3:Play Key (E/H/x)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR4      :PlayV(Ch0,X0),TR4F_Stop
                                                 	;Reset X0=0 and Check PA3 Key Hold
TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add
TR4F_Stop:Stop

;--------------------------------------------------------------------------------------------------------------------------------------------
;PB0:Forward Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR5:R5!=1?First_Play,                            	;Check R5,if R5=0,mean first play
    R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1
    X0++,                                   	    ;Play Forward Voice
    Chk_VC_Equ_TC                                	;Check X0 = X1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PB1:Backward Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR6:R5!=1?First_Play,                            	;Check R5,if R5=0,mean first play
    R4=2?TR6_Dec_1,                                 	 ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times
    X0--,                                   	    ;Play Backward Voice
    Chk_VC_Small_Zero                            	;Check X0 < 0

TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero
TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero




;--------------------------------------------------------------------------------------------------------------------------------------------
;PB2:Volume Up Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR7:Vol++,Vol++

;--------------------------------------------------------------------------------------------------------------------------------------------
;PB3:Volume Down Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR8     :Vol!=1?Vol_Down                         	;if Preset Odd Vol  , Dec Vol to Final = 1
                                                 	;if Preset Even Vol , Dec Vol to Final = 0
Vol_Down:Vol--,Vol--

;--------------------------------------------------------------------------------------------------------------------------------------------
;Check Vocie_Count = Total Count
;--------------------------------------------------------------------------------------------------------------------------------------------
Chk_VC_Equ_TC    :R4=0,
                  X0!=X1?Voice_Play,             	;if X0!= X1 ,then Play Voice
                  X0=0,Voice_play                	;if X0 = X1 ,then Reset X0=0 and Play First Voice

;--------------------------------------------------------------------------------------------------------------------------------------------
;Check Vocie_Count < 0
;-------------------------------------------------------------------------------------------------------------------------------------------
Chk_VC_Small_Zero:R4=0,
                  X0!=255?Voice_Play,            	;if X0!= 0 ,then Play Voice
                  X0=X1-1,Voice_Play             	;if X0= 0 ,then
                                                 	;Set X0=X1-1 and Play Final Voice

;--------------------------------------------------------------------------------------------------------------------------------------------
;Voice_Play
;-------------------------------------------------------------------------------------------------------------------------------------------
Voice_Play:PlayV(Ch0,X0),Stop    ;Play Voice and Don't Inc X0
First_Play:R5=1,R4=0,PlayV(Ch0,X0),Stop


[Background1]");
            }
        }
    }
}
