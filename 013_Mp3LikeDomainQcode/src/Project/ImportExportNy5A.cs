/*
 * Moves a project's QCode configuration for the Ny5A chip family between an encrypted config file
 * and a plain QCode file on disk. Export makes sure the config exists, seeding it with a built-in
 * default script when it is missing or empty. It then decrypts a temporary copy and rewrites that
 * copy's sections from the project config before saving the result to the chosen path. Import
 * copies a chosen QCode file, or the default script, into the config file and encrypts it again.
 * Parser checks a candidate file's chip type and melody database references. All three public
 * methods catch exceptions and report failure through their return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using Quaneno.CodeDom.QCode;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QCode.Parser;
using Mp3Like.Domain.Qcode.Project.ExportQcData;

namespace Mp3Like.Domain.Qcode.Project
{
    /// <summary>
    /// Adds the Ny5A default script and the Ny5A chip checks to the base class's export, import and
    /// parse contract.
    /// </summary>
    public sealed class ImportExportNy5A : AbstractImportExportQc
    {
        /// <summary>
        /// Any exception here, including a missing project directory inside ExportFile, yields a
        /// result whose only setting is IsExport false, with no resource paths.
        /// </summary>
        public override ExportProjectResult Export(ProjectConfig config, string filePath)
        {
            try
            {
                var configPath = GetConfigPath();
                // The config is seeded when it is absent or empty so the decrypt step always has a
                // script to work on. The seed is encrypted at once, leaving the file in the same
                // encrypted form that Import leaves behind.
                if(!System.IO.File.Exists(configPath) || IsEmptyFile(configPath))
                {
                    WriteDefaultFile(configPath);
                    FileUtility.EncryptFile(configPath);
                }
                // Decryption produces a separate plain copy whose path comes back through the out
                // parameter. ExportFile deletes that copy when it finishes.
                FileUtility.DecryptFile(configPath, out string decryptFilePath);
                return ExportFile(config, decryptFilePath, filePath);
            }
            catch (Exception exc)
            {
                // The exception message is captured but not passed on, so callers see only the
                // false flag.
                var msg = exc.Message;
                return new ExportProjectResult { IsExport = false };
            }
        }

        /// <summary>
        /// Returns true once the config has been rewritten and encrypted. Any exception, including
        /// an empty project directory, returns false.
        /// </summary>
        public override bool Import(string filePath)
        {
            try
            {
                string configPath = GetConfigPath();
                // An empty project directory aborts the import through the catch below, before the
                // config file is touched.
                string projDirPath = ProjectDirectory;
                if (string.IsNullOrEmpty(projDirPath))
                {
                    throw new NullReferenceException("Project Directory path is not exist");
                }

                // The literal "default", in any letter case (for example "Default" or "DEFAULT"),
                // resets the project instead of reading a file. The config gets the built-in
                // script and the whole project directory is removed.
                if (string.Compare(filePath, "default", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    WriteDefaultFile(configPath);
                    DirectoryUtils.DeleteDirectory(projDirPath);
                }
                else
                {
                    // Loading, parsing and melody import all run before the config is written, so
                    // an exception in any of them leaves the existing config unchanged.
                    var document = GetTextEditorDocument(filePath);
                    var qcUnit = ParseDocument(document);
                    ImportMelodyFile(filePath, projDirPath, qcUnit);

                    // The config is overwritten (append is false) with the imported document's own
                    // text rather than anything rebuilt from the parsed unit.
                    using (var s = new System.IO.StreamWriter(configPath, false))
                        s.Write(document.Text);
                }

                // Both branches end here, so after a successful import the config is stored
                // encrypted, and Export decrypts it again on demand.
                FileUtility.EncryptFile(configPath);
                return true;
            }
            catch (Exception exc)
            {
                var msg = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true when the file targets an Ny5A chip and every melody database entry it lists
        /// resolves to an existing file. Otherwise errorMsg carries a formatted message and the
        /// result is false.
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg)
        {
            // The enum's string form serves as the substring tested against the parsed chip type
            // and as the argument of both error messages.
            string projectType = EnumUtils.GetString(NyChipFamily.Ny5A);
            try
            {
                errorMsg = string.Empty;
                QCodeParser parser = null;
                // The parser comes back through the out parameter and supplies the compile unit
                // read below.
                var parserInfo = GetParserInformation(filePath, out parser);
                // Both chip tests must pass: the chip type name must contain the Ny5A string and
                // IsNy5A must accept it. A null parse result fails the same way, with message 14.
                if (parserInfo == null
                    || !parserInfo.CurrentChip.ChipType.ToString().Contains(projectType)
                    || !IsNy5A(parserInfo.CurrentChip.ChipType))
                {
                    var msg = MessageDictionary.GetMessage(14);
                    errorMsg = string.Format(msg, projectType);
                    return false;
                }

                var unit = parser.CompileUnit as QCodeCodeCompilationUnit;
                CodeSection section = null;
                if (unit != null)
                    section = unit.Sections[MelodyDatabaseSectionName];

                // A file with no melody database section, or an empty one, references no files and
                // counts as valid.
                if (section == null || section.Statements.Count == 0)
                    return true;

                // Only expression statements are taken as database paths; other statement kinds in
                // the section are ignored.
                var melodyDatabases = section.Statements.OfType<CodeExpressionStatement>();
                var isCorrectMelodyDatabase = true;
                foreach (var melodyDb in melodyDatabases)
                {
                    // Rooted entries are checked as written, and relative ones are resolved
                    // against the QCode file's folder. For example, main file C:\proj\main.qc with
                    // entry db\tune is checked as C:\proj\db\tune.
                    var path = System.IO.Path.IsPathRooted(melodyDb.ToString()) ? melodyDb.ToString() : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), melodyDb.ToString());
                    if (!System.IO.File.Exists(path))
                    {
                        isCorrectMelodyDatabase = false;
                        // The loop stops at the first missing file, so only one failure is
                        // reported and the message does not name the file.
                        break;
                    }
                }

                if (!isCorrectMelodyDatabase)
                {
                    string msgTemplate = MessageDictionary.GetMessage(15);
                    errorMsg = string.Format(msgTemplate, "Md2");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception during parsing or path checks is reported with the same chip-type
                // message as a wrong chip.
                var msg = ex.Message;
                string msgTemplate = MessageDictionary.GetMessage(14);
                errorMsg = string.Format(msgTemplate, projectType);
                return false;
            }
        }

        #region Export

        /// <summary>
        /// Builds the exported QCode file from the decrypted config. Section replacements are
        /// queued, applied in one pass, and the text is written to qcFilePath; the decrypted copy
        /// is removed afterwards either way. The replace helpers fill resourcePaths by ref, and the
        /// list is returned even when a later step throws, so it may be partial.
        /// </summary>
        private ExportProjectResult ExportFile(ProjectConfig config, string decryptFilePath, string qcFilePath)
        {
            List<string> resourcePaths = new List<string>();
            bool isExport = false;
            try
            {
                var complexReplaceItems = new List<IComplexReplaceItem>();
                var fileInfo = GetQCodeInfo(decryptFilePath);
                // This fixed value is handed only to ReplaceOptionsSection and is not read
                // anywhere else here.
                string replacePath    = "Large";
                string projectDirPath = ProjectDirectory;
                if (string.IsNullOrEmpty(projectDirPath))
                {
                    throw new NullReferenceException("Project Directory path is not exist");
                }
                                
                // Without a QCode document no section is examined, but ComplexReplace and the file
                // write below still run, with an empty item list.
                if (fileInfo.QCodeTextEditorDocument != null)
                {
                    // Every replace helper receives the shared complexReplaceItems list. The
                    // options and melody database helpers also add to resourcePaths by ref.
                    ReplaceOptionsSection(fileInfo, config, complexReplaceItems, replacePath, ref resourcePaths, "", "");
                    ReplaceAudioFilesSection(fileInfo, config, complexReplaceItems, NyChipFamily.Ny5A);

                    // The melody database helper receives both the export target's folder and the
                    // project folder.
                    ReplaceMelodyDatabaseSection(fileInfo, config, complexReplaceItems, ref resourcePaths, System.IO.Path.GetDirectoryName(qcFilePath), projectDirPath);
                    ReplaceSubroutineSection(fileInfo, config, complexReplaceItems);
                    ReplacePathSection(fileInfo, config, complexReplaceItems);

                    fileInfo.QCodeTextEditorDocument.UpdateView();
                }

                // Queued items are applied together, after every section helper has run.
                ComplexReplace(fileInfo.QCodeTextEditorDocument, complexReplaceItems);

                // The output is UTF-8 and replaces any existing file at qcFilePath. Its text is
                // read from TextEditorDocument, while the replacements were applied to
                // QCodeTextEditorDocument.
                using (var w = new System.IO.StreamWriter(qcFilePath, false, System.Text.Encoding.UTF8))
                    w.Write(fileInfo.TextEditorDocument.Text);

                isExport = true;
            }
            catch (Exception exc)
            {
                var msg = exc.Message;
                // The decrypted copy is deleted here and again in finally, so it is removed on
                // both the success and the failure path.
                FileUtility.DeleteFile(decryptFilePath);
                isExport = false;
            }
            finally
            {
                FileUtility.DeleteFile(decryptFilePath);
            }

            // IsExport is true only when the file was written without an exception.
            return new ExportProjectResult
            {
                IsExport = isExport,
                ResourcePath = resourcePaths
            };
        }
        #endregion

        /// <summary>
        /// Writes the built-in Ny5A QCode script used to seed or reset the config. FileMode.Create
        /// replaces any existing file, and the text is UTF-8. Each WriteLine of "\n\n" emits three
        /// line breaks, which makes the wider gaps between blocks.
        /// </summary>
        protected override void WriteDefaultFile(string filePath)
        {
            using (var s = new System.IO.StreamWriter(new System.IO.FileStream(filePath, System.IO.FileMode.Create), System.Text.Encoding.UTF8))
            {
                s.WriteLine(";---------------------------------------------------------------------");
                s.WriteLine(";Input:");
                s.WriteLine(";PA0:ON/OFF Key \t(Retrigger)");
                s.WriteLine(";PA1:Play Key\t\t(E/U/I)");
                s.WriteLine(";PA2:Play Key\t\t(L/H/x)");
                s.WriteLine(";PA3:Play Key\t\t(E/H/x)");
                s.WriteLine(";PB0:Forward Key\t(Retrigger)");
                s.WriteLine(";PB1:Backward Key\t(Retrigger)");
                s.WriteLine(";PB2:Volume Up Key");
                s.WriteLine(";PB3:Volume Down Key");
                s.WriteLine(";");
                s.WriteLine(";Output:");
                s.WriteLine(";PC0:Busy High\t\t(Voice Playing)");
                s.WriteLine(";PC1:Busy Low       (Voice Playing)");
                s.WriteLine(";PC1:Flash 3Hz");
                s.WriteLine(";PC2:Flash 3Hz");
                s.WriteLine(";PD0:FD 3/4 Sink");
                s.WriteLine("");
                s.WriteLine(";RAM Define:");
                s.WriteLine(";X0:Voice_Play_Count");
                s.WriteLine(";X1:Voice_Total_Count");
                s.WriteLine(";R4:HoldKey RAM");
                s.WriteLine(";R5:FirstPlay RAM");
                s.WriteLine("");
                s.WriteLine(";---------------------------------------------------------------------");
                // The [Option] section sets the chip body, client, supply voltage and FD mode used
                // by the default script.
                s.WriteLine("[Option]");
                s.WriteLine("ICBody = NY5C185B");
                s.WriteLine("Client = Quaneno");
                s.WriteLine("Voltage = 3.0V");
                s.WriteLine("FD = 3/4S");
                s.WriteLine("");
                s.WriteLine("[Voice File]");
                s.WriteLine("");
                s.WriteLine("[I/O]");
                s.WriteLine(";      Input Pin");
                s.WriteLine(";          No.     1     2     3     4     5     6     7     8");
                s.WriteLine(";          Name    PA0   PA1   PA2   PA3   PB0   PB1   PB2   PB3");
                s.WriteLine(";          Key     TR1   TR2   TR3   TR4   TR5   TR6   TR7   TR8");
                s.WriteLine(";");
                s.WriteLine(";      Output Pin");
                s.WriteLine(";          No.     1     2     3     4     5     6     7");
                s.WriteLine(";          Name    PC0   PC1   PC2   PC3   PD0   PD1   PD2");
                s.WriteLine(";");
                s.WriteLine("PA.0 = [Direction: Input, InputType: pull-high, Trigger: low]");
                s.WriteLine("PA.1 = [Direction: Input, InputType: pull-high, Trigger: low]");
                s.WriteLine("PA.2 = [Direction: Input, InputType: pull-high, Trigger: low]");
                s.WriteLine("PA.3 = [Direction: Input, InputType: pull-high, Trigger: low]");
                s.WriteLine("PB.0 = [Direction: Input, InputType: pull-high, Trigger: low]");
                s.WriteLine("PB.1 = [Direction: Input, InputType: pull-high, Trigger: low]");
                s.WriteLine("PB.2 = [Direction: Input, InputType: pull-high, Trigger: low]");
                s.WriteLine("PB.3 = [Direction: Input, InputType: pull-high, Trigger: low]");
                s.WriteLine("Input_Resistor = Weak");
                s.WriteLine("");
                s.WriteLine("[Input State]");
                s.WriteLine("Key1:\tTR1    TR2    TR3/TR3F    TR4/TR4F    TR5    TR6    TR7    TR8");
                s.WriteLine("\n\n");
                s.WriteLine("[Output State]");
                s.WriteLine("Out1:\tX    X    X    X    FD    X    X");
                s.WriteLine("\n\n");
                s.WriteLine("[Subroutine]");
                s.WriteLine(";Set Parameter");
                s.WriteLine(";1. Voice_Total_Count (X1)");
                s.WriteLine(";2. Volume");
                s.WriteLine(";3. Channel Voice Output");
                // Initial sets X0=0 (play index), X1=5 (voice count) and Vol=15, so the index
                // cycles through 0 to 4.
                s.WriteLine("Initial:X0=0,X1=5,Vol=15");
                s.WriteLine("");
                s.WriteLine("[Path]");
                // At power-on the script runs Initial, sets mixing and the PC pattern, applies
                // output state Out1 and enters input state Key1.
                s.WriteLine("PowerOn:Initial,MixCtrl(4,0,0,0),PC=[0 0 1 0],Out1,Key1  ;X0:Voice_Play_Count");
                s.WriteLine("");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";PA0:On/Off Key (Retrigger)");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR1 stops a playing voice. Otherwise the first press plays through First_Play,
                // and later presses advance X0 unless R4=2 shows that a PA2/PA3 release has
                // already advanced it.
                s.WriteLine("TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output");
                s.WriteLine("           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                s.WriteLine("           X0++,                                    ;so,X0 index don't add again,Check X0 = X1");
                s.WriteLine("           Chk_VC_Equ_TC");
                s.WriteLine("");
                s.WriteLine("Stop_voice:Stop,PC=[0 0 1 0],R5=0?Set_State");
                s.WriteLine("Set_State :R5=1");
                s.WriteLine("\n\n");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";PA1:Play Key (E/U/I)");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine("TR2 :@voice?Skip,R5!=1?First_Play,               \t;if Voice Play , Play Key Press No Function");
                s.WriteLine("     R4=2?Chk_VC_Equ_TC,                            ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                s.WriteLine("     X0++,                                          ;so,X0 index don't add again,Check X0 = X1");
                s.WriteLine("     Chk_VC_Equ_TC");
                s.WriteLine("");
                s.WriteLine("Skip:key1");
                s.WriteLine("\n\n");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";PA2:Play Key (L/H/x)");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // While PA2 stays held, TR3 keeps R4=1 and plays the next voice, wrapping X0 to 0
                // when it reaches X1. On release, TR3F sets R4=2 after advancing X0 so that the
                // next forward press does not advance it twice.
                s.WriteLine("TR3      :R4=1,PlayV(Ch0,X0)&[BG1],");
                s.WriteLine("          X0++,X0!=X1?Check_PA2_Hold,       \t    \t;if Voice End & X0!= X1,then Check PA2 Key Hold");
                s.WriteLine("          X0=0,Check_PA2_Hold                    \t;if Voice End & X0= X1 ,then");
                s.WriteLine("                                                 \t;Reset X0=0 and Check PA2 Key Hold");
                s.WriteLine("Check_PA2_Hold:R4=1?TR3                          \t;if PA2 Key Hold ,then Play Next Voice");
                s.WriteLine("");
                s.WriteLine("TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop \t\t\t\t;if Key Release ,then Stop Voice and Output");
                s.WriteLine("TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop");
                s.WriteLine("TR3F_Stop:Stop,PC=[0 0 1 0]");
                s.WriteLine("\n\n");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";PA3:Play Key (E/H/x)");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // PA3 plays voice X0 once. Its release (TR4F) advances and wraps X0 and marks
                // R4=2, the same way TR3F does.
                s.WriteLine("TR4      :PlayV(Ch0,X0)&[BG1],TR4F_Stop");
                s.WriteLine("                                                 \t;Reset X0=0 and Check PA3 Key Hold");
                s.WriteLine("TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add");
                s.WriteLine("TR4F_Stop:Stop,PC=[0 0 1 0]");
                s.WriteLine("");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";PB0:Forward Key");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Forward example with X1=5: from X0=4, X0++ gives 5, and Chk_VC_Equ_TC sees
                // X0=X1, resets X0 to 0 and plays the first voice.
                s.WriteLine("TR5:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                s.WriteLine("    R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1");
                s.WriteLine("    X0++,                                   \t    ;Play Forward Voice");
                s.WriteLine("    Chk_VC_Equ_TC                                \t;Check X0 = X1");
                s.WriteLine("\n\n");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";PB1:Backward Key");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine("TR6:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                s.WriteLine("    R4=2?TR6_Dec_1,                                 \t ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times");
                s.WriteLine("    X0--,                                   \t    ;Play Backward Voice");
                s.WriteLine("    Chk_VC_Small_Zero                            \t;Check X0 < 0");
                s.WriteLine("");
                // When R4=2 the backward key steps back twice. If the first step takes X0 to 255,
                // TR6_Dec_2 jumps to X1-1 before the second step, so X0=0 with X1=5 goes 255, then
                // 4, then 3, and voice 3 plays.
                s.WriteLine("TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero");
                s.WriteLine("TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero");
                s.WriteLine("\n\n\n");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";PB2:Volume Up Key");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Volume moves in steps of two per press.
                s.WriteLine("TR7:Vol++,Vol++");
                s.WriteLine("");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";PB3:Volume Down Key");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // From the initial Vol=15, presses give 13, 11 and so on down to 1. At 1 the
                // Vol!=1 test fails and the level stays put.
                s.WriteLine("TR8     :Vol!=1?Vol_Down                         \t;if Preset Odd Vol  , Dec Vol to Final = 1");
                s.WriteLine("                                                 \t;if Preset Even Vol , Dec Vol to Final = 0");
                s.WriteLine("Vol_Down:Vol--,Vol--");
                s.WriteLine("");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";Check Vocie_Count = Total Count");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // This shared tail for forward moves clears R4 and resets X0 to 0 when it equals
                // X1, then plays.
                s.WriteLine("Chk_VC_Equ_TC    :R4=0,");
                s.WriteLine("                  X0!=X1?Voice_Play,             \t;if X0!= X1 ,then Play Voice");
                s.WriteLine("                  X0=0,Voice_play                \t;if X0 = X1 ,then Reset X0=0 and Play First Voice");
                s.WriteLine("");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";Check Vocie_Count < 0");
                s.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                // This shared tail for backward moves clears R4 and treats X0=255 as a step below
                // zero. It wraps X0 to X1-1, so with X1=5 a step back from 0 plays voice 4.
                s.WriteLine("Chk_VC_Small_Zero:R4=0,");
                s.WriteLine("                  X0!=255?Voice_Play,            \t;if X0!= 0 ,then Play Voice");
                s.WriteLine("                  X0=X1-1,Voice_Play             \t;if X0= 0 ,then");
                s.WriteLine("                                                 \t;Set X0=X1-1 and Play Final Voice");
                s.WriteLine("");
                s.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                s.WriteLine(";Voice_Play");
                s.WriteLine(";-------------------------------------------------------------------------------------------------------------------------------------------");
                // Voice_Play plays voice X0 with background BG1 and leaves X0 unchanged.
                // First_Play also sets R5=1, so later presses take the normal path, and clears R4.
                s.WriteLine("Voice_Play:PlayV(Ch0,X0)&[BG1],Stop,PC=[0 0 1 0]    ;Play Voice and Don't Inc X0");
                s.WriteLine("First_Play:R5=1,R4=0,PlayV(Ch0,X0)&[BG1],Stop,PC=[0 0 1 0]");
                s.WriteLine("\n\n\n");
                s.WriteLine("[Background1]");
                s.WriteLine("");
                s.WriteLine(";----------------------------------------------------------");
                s.WriteLine(";Flash 3Hz , Busy Hi");
                s.WriteLine(";----------------------------------------------------------");
                // BG1 loops, switching PC patterns every 0.166 s, which gives a full cycle of
                // about 0.33 s, roughly the 3 Hz flash named in the header.
                s.WriteLine("BG1:PC=[0 1 0 1],delay(0.166),PC=[1 0 0 1],delay(0.166),BG1");
                s.WriteLine("");
                s.WriteLine("");
                s.WriteLine("");                                
            }
        }
    }
}
