/*
 * Imports, exports and validates QCode script files for the Ny7A chip family, and keeps the
 * project's own copy of the script encrypted on disk. Export makes sure that copy exists, writing
 * the built-in template when it is missing or empty. It then decrypts the copy to a temporary
 * file, parses it, collects replace items for the option, audio file, melody database, subroutine
 * and path sections, applies them in one batch and writes the result to the chosen file. Import
 * either resets the copy to the template or replaces it with a user file after importing its
 * melody files, then encrypts it again. Parser checks a candidate file's chip type and melody
 * paths before import.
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
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Refactor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StringComparison = System.StringComparison;

namespace Mp3Like.Domain.Qcode.Project
{
    public sealed class ImportExportNy7A : AbstractImportExportQc
    {
        /// <summary>
        /// Any exception is reported as IsExport = false with no resource paths; otherwise the
        /// result of ExportFile is passed through unchanged.
        /// </summary>
        public override ExportProjectResult Export(ProjectConfig config, string filePath)
        {
            try
            {
                var configPath = GetConfigPath();
                // A missing or empty config is replaced by the template and encrypted, so the
                // decrypt step below receives it in the same form as an existing config.
                if (!File.Exists(configPath) || IsEmptyFile(configPath))
                {
                    WriteDefaultFile(configPath);
                    FileUtility.EncryptFile(configPath);
                }

                // Decryption writes to a separate file whose path comes back through
                // decryptFilePath; ExportFile deletes that file when it is done.
                FileUtility.DecryptFile(configPath, out var decryptFilePath);
                // The decrypted copy is the script to edit, while filePath is where the edited
                // script is written; the config itself is not rewritten here.
                var exportResult = ExportFile(config, decryptFilePath, filePath);

                return exportResult;
            }
            catch (Exception ex)
            {
                return new ExportProjectResult() { IsExport = false };
            }
        }

        /// <summary>
        /// Returns true only when the config ends up rewritten and encrypted; any exception,
        /// including the missing project directory below, yields false.
        /// </summary>
        public override bool Import(string filePath)
        {
            try
            {
                var qcFilePath = GetConfigPath();
                var projectDirectory = ProjectDirectory;
                if(string.IsNullOrEmpty(projectDirectory))
                {
                    // This is thrown only to reach the catch block, which turns it into a false
                    // result.
                    throw new NullReferenceException("Project Directory path is not exist");
                }

                // The match ignores case, so "Default" or "DEFAULT" also reset the project instead
                // of being opened as a file.
                if (string.Compare(filePath, "default", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    WriteDefaultFile(qcFilePath);
                    // The reset discards the project files as well as the script, leaving only the
                    // template config.
                    DirectoryUtils.DeleteDirectory(projectDirectory);
                }
                else
                {
                    // The file is parsed before anything is written, so a parse exception ends in
                    // false with the config file untouched.
                    var textEditorDocument = GetTextEditorDocument(filePath);
                    var qCodeCompilationUnit = ParseDocument(textEditorDocument);
                    // ImportMelodyFile receives the source path, the project directory and the
                    // parsed unit; any exception it throws also ends in false.
                    ImportMelodyFile(filePath, projectDirectory, qCodeCompilationUnit);
                    // With append set to false the config is truncated, so it ends up holding
                    // exactly the imported text.
                    using (var fileStreamWriter = new StreamWriter(qcFilePath, false))
                    {
                        fileStreamWriter.Write(textEditorDocument.Text);
                    }
                }
                // Both branches leave a plain-text config at this point. Encrypting it here keeps
                // the on-disk copy in the form that Export decrypts.
                FileUtility.EncryptFile(qcFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// decryptFilePath is the plain-text working copy to edit and qcFilePath is the output
        /// file. The paths gathered through ref by the option and melody steps come back as
        /// ResourcePath.
        /// </summary>
        private ExportProjectResult ExportFile(ProjectConfig config, string decryptFilePath, string qcFilePath)
        {
            var result = new List<string>();
            bool isExport = false;

            try
            {
                var replaceItems = new List<IComplexReplaceItem>();
                var qCodeInfo = GetQCodeInfo(decryptFilePath);
                // This is passed as the pwmString argument, so an existing PWM current option in
                // the script is rewritten to this value.
                var option = "Large";
                
                //設定專案路徑
                var projectDirectory = ProjectDirectory;
                // An empty project directory aborts the export through the catch block below,
                // before any item is collected or any output is written.
                if (string.IsNullOrEmpty(projectDirectory))
                {
                    throw new NullReferenceException("Project Directory path is not exist");
                }
                // Without a parsed document no replace items are collected, so the batch below has
                // nothing to apply.
                if (qCodeInfo.QCodeTextEditorDocument != null)
                {
                    // ReplaceOptionsSection only adds items to replaceItems; the document text
                    // changes later, when ComplexReplace runs.
                    ReplaceOptionsSection(qCodeInfo, config, replaceItems, option, ref result);
                    ReplaceAudioFilesSection(qCodeInfo, config, replaceItems, NyChipFamily.Ny7A);
                    // The melody step receives both the output file's directory and the project
                    // directory, and adds to result through ref.
                    ReplaceMelodyDatabaseSection(qCodeInfo, config, replaceItems, ref result, Path.GetDirectoryName(qcFilePath), projectDirectory);
                    ReplaceSubroutineSection(qCodeInfo, config, replaceItems);
                    ReplacePathSection(qCodeInfo, config, replaceItems);
                    qCodeInfo.QCodeTextEditorDocument.UpdateView();
                }

                //執行取代
                ComplexReplace(qCodeInfo.QCodeTextEditorDocument, replaceItems);
                // The edited text is written as UTF-8 and overwrites any existing output file.
                using (var sw = new StreamWriter(qcFilePath, false, System.Text.Encoding.UTF8))
                {
                    sw.Write(qCodeInfo.TextEditorDocument.Text);
                }

                // This line is reached only when both the replace and the write finished without
                // an exception.
                isExport = true;
            }
            catch (Exception ex)
            {
                FileUtility.DeleteFile(decryptFilePath);
                isExport = false;
            }
            finally
            {
                // This runs whether or not the export succeeded, so the decrypted working copy is
                // removed in both cases.
                FileUtility.DeleteFile(decryptFilePath);
            }

            // The result is returned in both cases; on failure, result may still hold paths that
            // were added before the exception.
            return new ExportProjectResult()
            {
                IsExport = isExport,
                ResourcePath = result
            };
        }

        /// <summary>
        /// Queues edits for the Option section. The IC body and gain options are replaced where
        /// present and appended otherwise, while the PWM current option is only replaced. A missing
        /// section is created holding the IC body and gain options.
        /// </summary>
        protected override void ReplaceOptionsSection(QCodeInfo qCodeInfo,
                                                      ProjectConfig projectConfig,
                                                      List<IComplexReplaceItem> replaceItems,
                                                      string pwmString,
                                                      ref List<string> sourceFile, 
                                                      string directoryPath = "",
                                                      string projectDirectory = "")
        {
            var info = qCodeInfo;
            var config = projectConfig;
            var utility = new ChipUtils();
            // The configured OTP id is converted first, and the converted id then selects the IC
            // body text.
            var otpId = utility.ConvertOtpId(config.OtpId);
            var icBodyStr = utility.GetAssignIcBody(otpId);
            var pwmCurrentName = pwmString;
            // The as cast yields null for an option object of another type, which leaves the gain
            // at its default "83%".
            var option = config.Option as Ny7AProjectOption;
            var ppGainValue = "83%";
            var projectGainName = GainName;

            // For example, a PpGainValue of 2 becomes "66%" and 4 becomes "100%".
            if (option != null) ppGainValue = PpGainConvert(option.PpGainValue);

            // Statements are matched by name, so an option that is already present is rewritten in
            // place instead of being added a second time.
            if (FindSection(info.QCodeCodeCompilationUnit, OptionSectionName, out var optionSection))
            {
                if (FindStatementInSectionByName(optionSection, IcBodyName, out var icBodyStatement))
                {
                    var updateIcBodyStatement = CodeGenerator.CreateOption(IcBodyName, icBodyStr);
                    var replaceIcBodyStatement = new ReplaceCodeItem(info.QCodeTextEditorDocument, icBodyStatement, updateIcBodyStatement);
                    replaceItems.Add(replaceIcBodyStatement);
                }
                else
                {
                    var addIcBodyStatement = CodeGenerator.CreateOption(IcBodyName, icBodyStr);
                    // The new option is inserted after the end of the section object, so it
                    // follows the section's existing statements.
                    var appendIcBodyStatement = new AppendCodeItem(info.QCodeTextEditorDocument, optionSection, new CodeObject[] { addIcBodyStatement });
                    replaceItems.Add(appendIcBodyStatement);
                }

                // There is no else branch: a script without this option still lacks it afterwards,
                // unlike the IC body and gain options.
                if (FindStatementInSectionByName(optionSection, PwmCurrentName, out var pwmCurrentStatement))
                {
                    var updatePwmCurrentStatement = CodeGenerator.CreateOption(PwmCurrentName, pwmCurrentName);
                    var replacePwmCurrentStatement = new ReplaceCodeItem(info.QCodeTextEditorDocument, pwmCurrentStatement, updatePwmCurrentStatement);
                    replaceItems.Add(replacePwmCurrentStatement);
                }

                if (FindStatementInSectionByName(optionSection, projectGainName, out var ppGainStatement))
                {
                    var updatePpGainStatement = CodeGenerator.CreateOption(projectGainName, ppGainValue);
                    var replacePpGainStatement = new ReplaceCodeItem(info.QCodeTextEditorDocument, ppGainStatement, updatePpGainStatement);
                    replaceItems.Add(replacePpGainStatement);
                }
                else
                {
                    var addPpGainStatement = CodeGenerator.CreateOption(projectGainName, ppGainValue);
                    var appendPpGainStatement = new AppendCodeItem(info.QCodeTextEditorDocument, optionSection, new CodeObject[] { addPpGainStatement });
                    replaceItems.Add(appendPpGainStatement);
                }
            }
            else
            {
                // The new section holds only the IC body and gain options; the PWM current value
                // is not written in this case.
                var newOptionSection = CodeGenerator.CreateSection(OptionSectionName);
                var addIcBodyStatement = CodeGenerator.CreateOption(IcBodyName, icBodyStr);
                newOptionSection.Statements.Add(addIcBodyStatement);
                var addPwmGain = CodeGenerator.CreateOption(projectGainName, ppGainValue);
                newOptionSection.Statements.Add(addPwmGain);

                // The whole new section is queued as a single item instead of one item per option.
                var insertIcBodyStatement = new InsertCodeEndItem(info.QCodeTextEditorDocument, newOptionSection);
                replaceItems.Add(insertIcBodyStatement);
            }
        }

        /// <summary>
        /// Maps the stored gain setting to option text: 1 gives "50%", 2 gives "66%", 4 gives
        /// "100%", and any other value, such as 0 or 3, falls back to "83%".
        /// </summary>
        private string PpGainConvert(int value)
        {
            string result;
            switch (value) 
            {
                case 1: result = "50%"; break;
                case 2: result = "66%"; break;
                case 4: result = "100%"; break;
                default:result = "83%"; break;
            }
            return result;
        }

        /// <summary>
        /// Writes the built-in Ny7A starter script as UTF-8. FileMode.Create truncates an existing
        /// file, so this both creates and resets the config. The sections follow a comment header
        /// in this order: Option, Voice File, I/O, Input State, Output State, Subroutine, Path and
        /// Background1.
        /// </summary>
        protected override void WriteDefaultFile(string filePath)
        {
            using (var sw = new StreamWriter(new FileStream(filePath, FileMode.Create), System.Text.Encoding.UTF8))
            {
                sw.WriteLine(";---------------------------------------------------------------------");
                sw.WriteLine(";Input:");
                sw.WriteLine(";PA0:ON/OFF Key \t(Retrigger)");
                sw.WriteLine(";PA1:Play Key\t\t(E/U/I)");
                sw.WriteLine(";PA2:Play Key\t\t(L/H/x)");
                sw.WriteLine(";PA3:Play Key\t\t(E/H/x)");
                sw.WriteLine(";PB0:Forward Key\t(Retrigger)");
                sw.WriteLine(";PB1:Backward Key\t(Retrigger)");
                sw.WriteLine(";PB2:Volume Up Key");
                sw.WriteLine(";PB3:Volume Down Key");
                sw.WriteLine(";");
                sw.WriteLine(";Output:");
                sw.WriteLine(";PC0:Busy High\t\t(Voice Playing)");
                sw.WriteLine(";PC1:Busy Low       (Voice Playing)");
                sw.WriteLine(";PC1:Flash 3Hz");
                sw.WriteLine(";PC2:Flash 3Hz");
                sw.WriteLine(";PD0:FD 3/4 Sink");
                sw.WriteLine("");
                sw.WriteLine(";RAM Define:");
                sw.WriteLine(";X0:Voice_Play_Count");
                sw.WriteLine(";X1:Voice_Total_Count");
                sw.WriteLine(";R4:HoldKey RAM");
                sw.WriteLine(";R5:FirstPlay RAM");
                sw.WriteLine("");
                sw.WriteLine(";---------------------------------------------------------------------");

                sw.WriteLine("[Option]");
                sw.WriteLine("ICBody = NY7C520A");
                sw.WriteLine("Client = Quaneno");
                sw.WriteLine("Voltage = 3.0V");
                sw.WriteLine("FD = 3/4S");
                sw.WriteLine("");

                // The Voice File section is written with no entries.
                sw.WriteLine("[Voice File]");
                sw.WriteLine("");

                sw.WriteLine("[I/O]");
                sw.WriteLine(";      Input Pin");
                sw.WriteLine(";          No.     1     2     3     4     5     6     7     8");
                sw.WriteLine(";          Name    PA0   PA1   PA2   PA3   PB0   PB1   PB2   PB3");
                sw.WriteLine(";          Key     TR1   TR2   TR3   TR4   TR5   TR6   TR7   TR8");
                sw.WriteLine(";");
                sw.WriteLine(";      Output Pin");
                sw.WriteLine(";          No.     1     2     3     4     5     6     7");
                sw.WriteLine(";          Name    PC0   PC1   PC2   PC3   PD0   PD1   PD2");
                sw.WriteLine(";");

                // All eight input pins share one setting: input, pull-high and triggered on low.
                sw.WriteLine("PA.0 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                sw.WriteLine("PA.1 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                sw.WriteLine("PA.2 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                sw.WriteLine("PA.3 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                sw.WriteLine("PB.0 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                sw.WriteLine("PB.1 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                sw.WriteLine("PB.2 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                sw.WriteLine("PB.3 = [Direction: Input, InputType: pull-high, Trigger: low, Current: normal, Initial: low, Busy: low]");
                sw.WriteLine("Input_Resistor = weak");
                sw.WriteLine("");

                sw.WriteLine("[Input State]");
                // Key1 lists the triggers TR1 to TR8 in the same order as the input pins in the
                // I/O table above.
                sw.WriteLine("Key1:\tTR1    TR2    TR3/TR3F    TR4/TR4F    TR5    TR6    TR7    TR8");
                // WriteLine adds its own line break after the two newlines in the string, which
                // gives three line breaks.
                sw.WriteLine("\n\n");

                sw.WriteLine("[Output State]");
                sw.WriteLine("Out1:\tX    X    X    X    FD    X    X");
                sw.WriteLine("\n\n");

                sw.WriteLine("[Subroutine]");
                sw.WriteLine(";Set Parameter");
                sw.WriteLine(";1. Voice_Total_Count (X1)");
                sw.WriteLine(";2. Volume");
                sw.WriteLine(";3. Channel Voice Output");
                // Initial sets X0=0 and X1=5. With Chk_VC_Equ_TC below, the play index X0 wraps
                // back to 0 when it reaches 5, so playback cycles over five voices.
                sw.WriteLine("Initial:X0=0,X1=5,Vol=15");
                sw.WriteLine("");

                sw.WriteLine("[Path]");
                // PowerOn is the entry path: it calls Initial before it enables Out1 and Key1.
                sw.WriteLine("PowerOn:Initial,PC=[0 0 1 0],Out1,Key1  ;X0:Voice_Play_Count");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA0:On/Off Key (Retrigger)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // The play keys check R5 first, so the first press after power-on goes to
                // First_Play and plays voice X0 without stepping the index.
                sw.WriteLine("TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output");
                sw.WriteLine("           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                sw.WriteLine("           X0++,                                    ;so,X0 index don't add again,Check X0 = X1");
                sw.WriteLine("           Chk_VC_Equ_TC");
                sw.WriteLine("");

                sw.WriteLine("Stop_voice:Stop,PC=[0 0 1 0],R5=0?Set_State");
                sw.WriteLine("Set_State :R5=1");
                sw.WriteLine("\n\n");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA1:Play Key (E/U/I)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR2 :@voice?Skip,R5!=1?First_Play,               \t;if Voice Play , Play Key Press No Function");
                sw.WriteLine("     R4=2?Chk_VC_Equ_TC,                            ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                sw.WriteLine("     X0++,                                          ;so,X0 index don't add again,Check X0 = X1");
                sw.WriteLine("     Chk_VC_Equ_TC");
                sw.WriteLine("");

                sw.WriteLine("Skip:key1");
                sw.WriteLine("\n\n");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA2:Play Key (L/H/x)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR3      :R4=1,PlayV(Ch0,X0)&[BG1],");
                sw.WriteLine("          X0++,X0!=X1?Check_PA2_Hold,       \t    \t;if Voice End & X0!= X1,then Check PA2 Key Hold");
                sw.WriteLine("          X0=0,Check_PA2_Hold                    \t;if Voice End & X0= X1 ,then");
                sw.WriteLine("                                                 \t;Reset X0=0 and Check PA2 Key Hold");
                sw.WriteLine("Check_PA2_Hold:R4=1?TR3                          \t;if PA2 Key Hold ,then Play Next Voice");
                sw.WriteLine("");

                sw.WriteLine("TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop \t\t\t\t;if Key Release ,then Stop Voice and Output");
                sw.WriteLine("TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop");
                sw.WriteLine("TR3F_Stop:Stop,PC=[0 0 1 0]");
                sw.WriteLine("\n\n");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PA3:Play Key (E/H/x)");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR4      :PlayV(Ch0,X0)&[BG1],TR4F_Stop");
                sw.WriteLine("                                                 \t;Reset X0=0 and Check PA3 Key Hold");
                sw.WriteLine("TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add");
                sw.WriteLine("TR4F_Stop:Stop,PC=[0 0 1 0]");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PB0:Forward Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR5:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                sw.WriteLine("    R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1");
                sw.WriteLine("    X0++,                                   \t    ;Play Forward Voice");
                sw.WriteLine("    Chk_VC_Equ_TC                                \t;Check X0 = X1");
                sw.WriteLine("\n\n");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PB1:Backward Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR6:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                sw.WriteLine("    R4=2?TR6_Dec_1,                                 \t ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times");
                sw.WriteLine("    X0--,                                   \t    ;Play Backward Voice");
                sw.WriteLine("    Chk_VC_Small_Zero                            \t;Check X0 < 0");
                sw.WriteLine("");

                sw.WriteLine("TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero");
                sw.WriteLine("TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero");
                sw.WriteLine("\n\n\n");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PB2:Volume Up Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Each volume-up press steps Vol twice, and the volume-down path below also steps
                // it twice.
                sw.WriteLine("TR7:Vol++,Vol++");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";PB3:Volume Down Key");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("TR8     :Vol!=1?Vol_Down                         \t;if Preset Odd Vol  , Dec Vol to Final = 1");
                sw.WriteLine("                                                 \t;if Preset Even Vol , Dec Vol to Final = 0");
                sw.WriteLine("Vol_Down:Vol--,Vol--");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Check Vocie_Count = Total Count");
                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Chk_VC_Equ_TC clears R4 and wraps X0 to 0 once it equals X1, then plays the
                // voice.
                sw.WriteLine("Chk_VC_Equ_TC    :R4=0,");
                sw.WriteLine("                  X0!=X1?Voice_Play,             \t;if X0!= X1 ,then Play Voice");
                sw.WriteLine("                  X0=0,Voice_play                \t;if X0 = X1 ,then Reset X0=0 and Play First Voice");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Check Vocie_Count < 0");
                sw.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("Chk_VC_Small_Zero:R4=0,");
                sw.WriteLine("                  X0!=255?Voice_Play,            \t;if X0!= 0 ,then Play Voice");
                sw.WriteLine("                  X0=X1-1,Voice_Play             \t;if X0= 0 ,then");
                sw.WriteLine("                                                 \t;Set X0=X1-1 and Play Final Voice");
                sw.WriteLine("");

                sw.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine(";Voice_Play");
                sw.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                sw.WriteLine("Voice_Play:PlayV(Ch0,X0)&[BG1],Stop,PC=[0 0 1 0]    ;Play Voice and Don't Inc X0");
                sw.WriteLine("First_Play:R5=1,R4=0,PlayV(Ch0,X0)&[BG1],Stop,PC=[0 0 1 0]");
                sw.WriteLine("\n\n\n");

                // BG1 runs behind every PlayV(...)&[BG1] call and loops between two PC patterns,
                // with delay(0.166) between them.
                sw.WriteLine("[Background1]");
                sw.WriteLine("");

                sw.WriteLine(";----------------------------------------------------------");
                sw.WriteLine(";Flash 3Hz , Busy Hi");
                sw.WriteLine(";----------------------------------------------------------");
                sw.WriteLine("BG1:PC=[0 1 0 1],delay(0.166),PC=[1 0 0 1],delay(0.166),BG1");
                sw.WriteLine("");

                sw.WriteLine("");
                sw.WriteLine("");
            }
        }
        /// <summary>
        /// Returns true when the file targets an NY7 chip and every listed melody path exists.
        /// Otherwise it returns false with errorMsg set from MessageDictionary; errorMsg stays
        /// empty on success.
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg)
        {
            string ny7aMessageName = EnumUtils.GetString(NyChipFamily.Ny7A);
            string melodyDatabaseSectionName = MelodyDatabaseSectionName;
            errorMsg = string.Empty;

            try
            {
                QCodeParser result;
                // result is the parser whose CompileUnit supplies the melody section below, and
                // information carries the detected chip.
                var information = GetParserInformation(filePath, out result);
                // The family's bodies are named NY7..., while the family itself is shown by its
                // own name in the message, so any chip type whose name holds "NY7", in any case
                // (the enum spells the OTP bodies Ny7P...), passes.
                if (information == null || !Quaneno.Util.EnumEx.GetDescription(information.CurrentChip.ChipType).ToUpper().Contains("NY7"))
                {
                    //檔案格式錯誤
                    var msg = MessageDictionary.GetMessage(14);
                    errorMsg = string.Format(msg, ny7aMessageName);
                    return false;
                }
                // check music file
                CodeSection section;
                // When there is nothing to check, the method returns true: the compile unit is of
                // another type, there is no melody section, or the section is empty.
                if (!((result.CompileUnit is QCodeCodeCompilationUnit unit) && unit.TryGetSection(melodyDatabaseSectionName, out section) && section.Statements.Count != 0)) return true;

                // Only expression statements are treated as file paths, and each path is taken
                // from the statement's ToString text.
                var paths = section.Statements.OfType<CodeExpressionStatement>();
                var allMelodyFilesExist = true;
                foreach (var statement in paths)
                {
                    // Relative paths resolve against the parsed file's folder: "mel/a.mid" in a
                    // file under "proj" becomes "proj/mel/a.mid". Rooted paths are used as given.
                    var fullPath = Path.IsPathRooted(statement.ToString()) ? statement.ToString() : Path.Combine(Path.GetDirectoryName(filePath), statement.ToString());
                    if (!File.Exists(fullPath))
                    {
                        allMelodyFilesExist = false;
                        // The first missing file decides the result, so later paths are not
                        // checked.
                        break;
                    }
                }

                if (!allMelodyFilesExist)
                {
                    //匯入失敗 請確認檔案路徑存在
                    var fileTypeMsg = MessageDictionary.GetMessage(15);
                    // Unlike the chip check, this failure uses message 15 and fills it with the
                    // word Melody.
                    errorMsg = string.Format(fileTypeMsg, "Melody");
                    return false;
                }

                return true;
            }
            catch
            {
                // Any exception while reading or parsing is reported with the same message as a
                // chip mismatch.
                var msg = MessageDictionary.GetMessage(14);
                errorMsg = string.Format(msg, ny7aMessageName);
                return false;
            }
        }

    }
}
