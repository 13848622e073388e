/*
 * Moves QCode project scripts for the IxbeZo chip family between a project and a stored template
 * file whose path comes from GetConfigPath. Export makes sure the template exists, writing one of
 * three built-in scripts when needed and encrypting it. It then decrypts the template and has
 * ExportFile fill its sections from the ProjectConfig before writing UTF-8 text to the target
 * path. Import either resets the template to the built-in script or replaces it with an external
 * script, after that script's melody files are imported. In both cases the template is encrypted
 * afterwards. Parser checks an external script before import: the chip type must pass, and every
 * melody file it lists must exist. All three methods use the base class's ProjectDirectory and
 * report failure through their return value instead of throwing.
 */
using ICSharpCode.AvalonEdit.Document;
using Mp3Like.Domain.Qcode.Project.ExportQcData;
using Quaneno.CodeDom.QCode;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QCode.Parser;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Mp3Like.Domain.Qcode.Project {
    /// <summary>
    /// Sealed IxbeZo variant of AbstractImportExportQc. Its three public overrides share no fields;
    /// they communicate only through the template file at GetConfigPath and the base class's
    /// ProjectDirectory.
    /// </summary>
    public sealed class ImportExportIxbeZo : AbstractImportExportQc {
        /// <summary>
        /// Starts from a result with IsExport false, so any exception on the way returns that
        /// result with no resource paths. Only a completed ExportFile replaces it.
        /// </summary>
        public override ExportProjectResult Export(ProjectConfig config, string filePath) {
            var resultReturn = new ExportProjectResult { IsExport = false };
            try {
                // The OTP id decides which built-in script is written when the template has to be
                // regenerated.
                var otpId = config.OtpId;
                // Import writes to this same template path, so an imported script is what a later
                // export starts from.
                var qcTempPath = GetConfigPath();

                // Regenerates the template when the tool's IxbeZo project file setting is
                // "default" in any letter case, such as "Default" or "DEFAULT", or when the
                // template is missing or empty. Otherwise the stored template is used unchanged.
                if (string.Compare(config.ToolConfig.ProjectFilePath[NyChipFamily.IxbeZo],
                    "default", StringComparison.OrdinalIgnoreCase) == 0
                    || !File.Exists(qcTempPath) || IsEmptyFile(qcTempPath)) {
                    // The built-in script is chosen by OTP id: the 4-pin script (written for
                    // NY5Q026A) and the 8-pin script (written for NY5Q040A) serve their own ids.
                    // Every other id gets the full script with output pins and the Background1
                    // flash routine.
                    switch (otpId) {
                        case NyOtpId.Ny5Q026A:
                            Write4PinDefaultFile(qcTempPath);
                            break;
                        case NyOtpId.Ny5Q040A:
                            Write8PinDefaultFile(qcTempPath);
                            break;
                        default:
                            WriteDefaultFile(qcTempPath);
                            break;
                    };

                    // The built-in writers produce plain text. Encrypting here leaves the template
                    // in the same form Import leaves it, so the decrypt step below handles both
                    // cases the same way.
                    FileUtility.EncryptFile(qcTempPath);
                }
                // decryptItem is handed to ExportFile, which reads it through GetQCodeInfo and
                // deletes it when it finishes, whether or not it succeeds.
                FileUtility.DecryptFile(qcTempPath, out string decryptItem);
                // The result from ExportFile, including any resource paths it collected, becomes
                // the return value.
                resultReturn = ExportFile(config, decryptItem, filePath);
            }
            catch (Exception e) {
                var errorMessage = e.Message;
            }
            return resultReturn;
        }

        /// <summary>
        /// Returns true only if every step completes; any exception, including a missing
        /// ProjectDirectory, returns false. A file path of "default", in any letter case, resets
        /// the template to the generic built-in script. In that branch the OTP id is not consulted
        /// and the project directory is deleted.
        /// </summary>
        public override bool Import(string filePath) {
            try {
                var qcDefaultPath = GetConfigPath();
                var melodyDirectoryPath = ProjectDirectory;
                // Checked before either branch, so with no project directory neither the template
                // nor any melody files are touched.
                if (string.IsNullOrEmpty(melodyDirectoryPath)) {
                    throw new NullReferenceException("Project Directory path is not exist");
                }
                // "default" is a keyword here, not a file name, and is matched without regard to
                // case.
                if (string.Compare(filePath, "default", StringComparison.OrdinalIgnoreCase) == 0) {
                    WriteDefaultFile(qcDefaultPath);
                    DirectoryUtils.DeleteDirectory(melodyDirectoryPath);
                }
                else {
                    // The document is loaded and parsed, and its melodies are imported, before the
                    // template is overwritten. A parse or import exception therefore leaves the
                    // old template in place.
                    var document = GetTextEditorDocument(filePath);
                    var compilationUnit = ParseDocument(document);
                    // Melody files referenced by the parsed script are brought into the project
                    // directory, using the source file path to locate them.
                    ImportMelodyFile(filePath, melodyDirectoryPath, compilationUnit);

                    // The false argument truncates the template rather than appending, so the
                    // stored text is exactly the imported document's text.
                    using (var stream = new StreamWriter(qcDefaultPath, false)) {
                        stream.Write(document.Text);
                    }
                }
                // Both branches end here, so the template is always stored encrypted after a
                // successful import.
                FileUtility.EncryptFile(qcDefaultPath);
                return true;
            }
            catch (Exception e) {
                var errorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true with an empty errorMsg when the file is acceptable. It returns false with a
        /// formatted message when the chip check fails, when a listed melody file is missing, or
        /// when anything throws. A script with no melody section passes as long as the chip check
        /// does.
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg) {
            // Computed outside the try so the catch block can still format the chip-family error
            // message.
            var chipTypeString = EnumUtils.GetString(NyChipFamily.IxbeZo);
            var melodyDatabaseSectionName = MelodyDatabaseSectionName;
            try {
                // Set first so every return inside the try leaves the out parameter assigned; the
                // early-success paths return this empty string.
                errorMsg = string.Empty;
                var parserInfomation = GetParserInformation(filePath, out QCodeParser parser);
                // Rejects the file when no parser information comes back, or when the chip type
                // name lacks "NY5". It also rejects a chip type that IsNy5A accepts. For example,
                // a name containing "NY5" still fails if IsNy5A returns true for it.
                if (parserInfomation == null || (!parserInfomation.CurrentChip.ChipType.ToString().Contains("NY5") || IsNy5A(parserInfomation.CurrentChip.ChipType))) {
                    var errorMessage = MessageDictionary.GetMessage(14);
                    // Message 14 is formatted with the IxbeZo family string as its argument.
                    errorMsg = string.Format(errorMessage, chipTypeString);
                    return false;
                }

                var compileUnit = parser.CompileUnit as QCodeCodeCompilationUnit;
                CodeSection currentMelodyDatabase = null;
                if (compileUnit != null) {
                    currentMelodyDatabase = compileUnit.Sections[melodyDatabaseSectionName];
                }

                // A missing or empty melody section has nothing to verify, so the file is valid.
                if (currentMelodyDatabase == null || currentMelodyDatabase.Statements.Count == 0) {
                    return true;
                }

                // Only expression statements are treated as melody file references; other
                // statement kinds in the section are skipped.
                var melodyFiles = currentMelodyDatabase.Statements.OfType<CodeExpressionStatement>();
                var validFile = true;
                foreach (var melodyFile in melodyFiles) {
                    var file = melodyFile.ToString();
                    // Relative entries are resolved against the folder of the script being parsed.
                    // For example, an entry "a.mid" in a script inside folder D is looked up as D
                    // combined with "a.mid". Rooted entries are used as written.
                    var fullFile = Path.IsPathRooted(file)
                        ? file
                        : Path.Combine(Path.GetDirectoryName(filePath), file);

                    // Stops at the first missing file; the message does not name which file was
                    // missing.
                    if (!File.Exists(fullFile)) {
                        validFile = false;
                        break;
                    }
                }
                if (!validFile) {
                    var errorMessage = MessageDictionary.GetMessage(15);
                    // Message 15 is formatted with the word "Melody" as its argument.
                    errorMsg = string.Format(errorMessage, "Melody");
                    return false;
                }

                return true;
            }
            catch (Exception e) {
                var errorMessage = e.Message;
                // Any exception, including one from the parser or from a malformed path, is
                // reported with the same chip-type message as a failed chip check.
                var message = MessageDictionary.GetMessage(14);
                errorMsg = string.Format(message, chipTypeString);
                return false;
            }
        }

        /// <summary>
        /// Collects edits for each script section into replaceBucket, applies them to the QCode
        /// document, and writes the text to qcFilePath as UTF-8, overwriting it. The returned
        /// resourcePath holds whatever the options and melody steps added, even when a later step
        /// fails. decryptFilePath is deleted in the finally block on every path.
        /// </summary>
        private ExportProjectResult ExportFile(ProjectConfig config, string decryptFilePath, string qcFilePath) {
            var resourcePath = new List<string>();
            var isSuccess = false;
            try {
                // Each Replace call below only adds items to this list; nothing in the document
                // changes until ComplexReplace runs.
                var replaceBucket = new List<IComplexReplaceItem>();
                var qcInfo = GetQCodeInfo(decryptFilePath);
                // Passed to the options step as the volume value; it matches the PWM Current =
                // Large line in all three built-in scripts.
                const string volume = "Large";
                var directory = ProjectDirectory;
                // Thrown inside the try, so a missing project directory ends as IsExport false and
                // the decrypted copy is still deleted.
                if (string.IsNullOrEmpty(directory)) {
                    throw new NullReferenceException("Project Directory path is not exist");
                }
                // Without a QCode document no section edits are collected; ComplexReplace then
                // receives an empty list.
                if (qcInfo.QCodeTextEditorDocument != null) {
                    // The options step can add entries to resourcePath, which is why it takes the
                    // list by ref.
                    ReplaceOptionsSection(qcInfo, config, replaceBucket, volume, ref resourcePath, "", "");
                    ReplaceAudioFilesSection(qcInfo, config, replaceBucket, NyChipFamily.IxbeZo);
                    // Melody references are resolved between the output file's folder and the
                    // project directory, and any files used are added to resourcePath.
                    ReplaceMelodyDatabaseSection(qcInfo, config, replaceBucket, ref resourcePath,
                        Path.GetDirectoryName(qcFilePath), directory);
                    ReplaceSubroutineSection(qcInfo, config, replaceBucket);
                    ReplacePathSection(qcInfo, config, replaceBucket);
                    // Called after all edits are gathered and before ComplexReplace applies them.
                    qcInfo.QCodeTextEditorDocument.UpdateView();
                }
                // Applies every collected edit to the QCode document in one call, after all
                // sections have been examined.
                ComplexReplace(qcInfo.QCodeTextEditorDocument, replaceBucket);
                using (var stream = new StreamWriter(qcFilePath, false, Encoding.UTF8)) {
                    // The written text is read from TextEditorDocument on the same info object.
                    stream.Write(qcInfo.TextEditorDocument.Text);
                }

                isSuccess = true;
            }
            catch (Exception e) {
                var errorMessage = e.Message;
                FileUtility.DeleteFile(decryptFilePath);
                isSuccess = false;
            }
            finally {
                // Runs on success and on failure, so the decrypted template never stays on disk
                // after an export attempt.
                FileUtility.DeleteFile(decryptFilePath);
            }

            // IsExport is true only when the file was written without an exception.
            return new ExportProjectResult { IsExport = isSuccess, ResourcePath = resourcePath };
        }

        /// <summary>
        /// Writes the 4-input script used for the Ny5Q026A id; FileMode.Create truncates any
        /// existing template. PA1, PA2, PA3 and PB0 are keys TR1 to TR4, with no output pins and an
        /// empty Background1 section. X0 is the voice index and wraps to 0 when it reaches X1. For
        /// example, with X1 = 1, TR2 increments X0 to 1, and Chk_VC_Equ_TC then resets it to 0 and
        /// plays voice 0. R4 = 2 marks that a TR3F or TR4F release already advanced X0, so TR1 and
        /// TR2 skip their own increment.
        /// </summary>
        private void Write4PinDefaultFile(string filePath) {
            using (var sw = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8)) {
                // WriteLine adds a line break after the last line of the script.
                sw.WriteLine(@";---------------------------------------------------------------------
;Input:
;PA1:ON/OFF Key 	(Retrigger)
;PA2:Play Key		(E/U/I)
;PA3:Play Key		(L/H/x)
;PB0:Play Key		(E/H/x)

;RAM Define:
;X0:Voice_Play_Count
;X1:Voice_Total_Count
;R4:HoldKey RAM
;R5:FirstPlay RAM

;---------------------------------------------------------------------

[Option]
ICBody = NY5Q026A
Client = Quaneno
Voltage = 3.0V
FD = 3/4S
PWM Current = Large
Clock = 1MHz
TimeBase = 0.512ms

[Voice File]


[I/O]
;  Input Pin
;     No.   1     2     3     4     
;     Name  PA.1  PA.2  PA.3  PB.0  
;     Key   TR1   TR2   TR3   TR4  
; 
PA.1 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:low, Busy:low]
PA.2 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:low, Busy:low]
PA.3 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:low, Busy:low]
PB.0 = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:low, Busy:low]
Input_Resistor = [PA.1:weak, PA.2:weak, PA.3:weak, PB.0:weak]

[Input State]
Key1:	TR1    TR2    TR3/TR3F    TR4/TR4F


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
;PA1:On/Off Key (Retrigger)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output
           R4=2?Chk_VC_Equ_TC,                      ;if PA3/PB0 Before Trigger , mean X0 index has been added (R4=2)
           X0++,                                    ;so,X0 index don't add again,Check X0 = X1
           Chk_VC_Equ_TC

Stop_voice:Stop,R5=0?Set_State
Set_State :R5=1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA2:Play Key (E/U/I)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR2 :   @voice?Skip,R5!=1?First_Play,                  ;if Voice Play , Play Key Press No Function
        R4=2?Chk_VC_Equ_TC,                            ;if PA3/PB0 Before Trigger , mean X0 index has been added (R4=2)
        X0++,                                          ;so,X0 index don't add again,Check X0 = X1
        Chk_VC_Equ_TC

Skip:   key1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA3:Play Key (L/H/x)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR3      :R4=1,PlayV(Ch0,X0),
          X0++,X0!=X1?Check_PA2_Hold,                  ;if Voice End & X0!= X1,then Check PA3 Key Hold
          X0=0,Check_PA2_Hold                       ;if Voice End & X0= X1 ,then
                                                    ;Reset X0=0 and Check PA3 Key Hold
Check_PA2_Hold:R4=1?TR3                             ;if PA3 Key Hold ,then Play Next Voice

TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop           ;if Key Release ,then Stop Voice and Output
TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop
TR3F_Stop:Stop



;--------------------------------------------------------------------------------------------------------------------------------------------
;PB0:Play Key (E/H/x)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR4      :PlayV(Ch0,X0),TR4F_Stop
                                                    ;Reset X0=0 and Check PB0 Key Hold
TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add
TR4F_Stop:Stop


;--------------------------------------------------------------------------------------------------------------------------------------------
;Check Vocie_Count = Total Count
;--------------------------------------------------------------------------------------------------------------------------------------------
Chk_VC_Equ_TC    :R4=0,
                  X0!=X1?Voice_Play,                ;if X0!= X1 ,then Play Voice
                  X0=0,Voice_play                   ;if X0 = X1 ,then Reset X0=0 and Play First Voice

;--------------------------------------------------------------------------------------------------------------------------------------------
;Check Vocie_Count < 0
;-------------------------------------------------------------------------------------------------------------------------------------------
Chk_VC_Small_Zero:R4=0,
                  X0!=255?Voice_Play,               ;if X0!= 0 ,then Play Voice
                  X0=X1-1,Voice_Play                ;if X0= 0 ,then
                                                    ;Set X0=X1-1 and Play Final Voice

;--------------------------------------------------------------------------------------------------------------------------------------------
;Voice_Play
;-------------------------------------------------------------------------------------------------------------------------------------------
Voice_Play:PlayV(Ch0,X0),Stop    ;Play Voice and Don't Inc X0
First_Play:R5=1,R4=0,PlayV(Ch0,X0),Stop

[Background1]

");
            }
        }

        /// <summary>
        /// Writes the 8-input script used for the Ny5Q040A id. It has the same TR1 to TR4 logic
        /// plus PB0 to PB3 as TR5 (forward), TR6 (backward), TR7 (volume up by 2) and TR8 (volume
        /// down by 2). Backward wrap is detected as X0 = 255 after a decrement. For example, with
        /// X1 = 3 and X0 = 0, TR6 gives X0-- = 255, and Chk_VC_Small_Zero sets X0 = X1 - 1 = 2 and
        /// plays voice 2. From the initial Vol = 15, seven TR8 presses reach 1, and TR8 then stops
        /// lowering it.
        /// </summary>
        private void Write8PinDefaultFile(string filePath) {
            // FileMode.Create replaces any existing template file.
            using (var sw = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8)) {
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


;RAM Define:
;X0:Voice_Play_Count
;X1:Voice_Total_Count
;R4:HoldKey RAM
;R5:FirstPlay RAM

;---------------------------------------------------------------------

[Option]
ICBody         = NY5Q040A
Client         = Quaneno
Voltage        = 3.0V
FD             = 3/4S
PWM Current    = Large
Clock          = 1MHz
TimeBase       = 0.512ms

[Voice File]


[I/O]
;      Input Pin
;          No.     1     2     3     4     5     6     7     8
;          Name    PA0   PA1   PA2   PA3   PB0   PB1   PB2   PB3
;          Key     TR1   TR2   TR3   TR4   TR5   TR6   TR7   TR8
;
;      Output Pin
;          No.     1     2     3     4     5     6     7
;          Name    PC0   PC1   PC2   PC3   PD0   PD1   PD2
;
PA.0 = [Direction:input, InputType:pull-high, Trigger:low]
PA.1 = [Direction:input, InputType:pull-high, Trigger:low]
PA.2 = [Direction:input, InputType:pull-high, Trigger:low]
PA.3 = [Direction:input, InputType:pull-high, Trigger:low]
PB.0 = [Direction:input, InputType:pull-high, Trigger:low]
PB.1 = [Direction:input, InputType:pull-high, Trigger:low]
PB.2 = [Direction:input, InputType:pull-high, Trigger:low]
PB.3 = [Direction:input, InputType:pull-high, Trigger:low]
Input_Resistor = [PA.0:Weak, PA.1:Weak, PA.2:Weak, PA.3:Weak, PB.0:Weak, PB.1:Weak, PB.2:Weak, PB.3:Weak]

[Input State]
Key1: TR1 TR2 TR3/TR3F TR4/TR4F TR5 TR6 TR7 TR8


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
TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output
           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)
           X0++,                                    ;so,X0 index don't add again,Check X0 = X1
           Chk_VC_Equ_TC

Stop_voice:Stop,R5=0?Set_State
Set_State :R5=1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA1:Play Key (E/U/I)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR2 :   @voice?Skip,R5!=1?First_Play,                  ;if Voice Play , Play Key Press No Function
        R4=2?Chk_VC_Equ_TC,                            ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)
        X0++,                                          ;so,X0 index don't add again,Check X0 = X1
        Chk_VC_Equ_TC

Skip:   key1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA2:Play Key (L/H/x)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR3      :R4=1,PlayV(Ch0,X0),
          X0++,X0!=X1?Check_PA2_Hold,                  ;if Voice End & X0!= X1,then Check PA2 Key Hold
          X0=0,Check_PA2_Hold                       ;if Voice End & X0= X1 ,then
                                                    ;Reset X0=0 and Check PA2 Key Hold
Check_PA2_Hold:R4=1?TR3                             ;if PA2 Key Hold ,then Play Next Voice

TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop           ;if Key Release ,then Stop Voice and Output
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
TR5:    R5!=1?First_Play,                               ;Check R5,if R5=0,mean first play
        R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1
        X0++,                                           ;Play Forward Voice
        Chk_VC_Equ_TC                                   ;Check X0 = X1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PB1:Backward Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR6:    R5!=1?First_Play,                               ;Check R5,if R5=0,mean first play
        R4=2?TR6_Dec_1,                                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times
        X0--,                                           ;Play Backward Voice
        Chk_VC_Small_Zero                               ;Check X0 < 0

TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero
TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero




;--------------------------------------------------------------------------------------------------------------------------------------------
;PB2:Volume Up Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR7:    Vol++,Vol++

;--------------------------------------------------------------------------------------------------------------------------------------------
;PB3:Volume Down Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR8     :Vol!=1?Vol_Down                            ;if Preset Odd Vol  , Dec Vol to Final = 1
                                                    ;if Preset Even Vol , Dec Vol to Final = 0
Vol_Down:Vol--,Vol--

;--------------------------------------------------------------------------------------------------------------------------------------------
;Check Vocie_Count = Total Count
;--------------------------------------------------------------------------------------------------------------------------------------------
Chk_VC_Equ_TC    :R4=0,
                  X0!=X1?Voice_Play,                ;if X0!= X1 ,then Play Voice
                  X0=0,Voice_play                   ;if X0 = X1 ,then Reset X0=0 and Play First Voice

;--------------------------------------------------------------------------------------------------------------------------------------------
;Check Vocie_Count < 0
;-------------------------------------------------------------------------------------------------------------------------------------------
Chk_VC_Small_Zero:R4=0,
                  X0!=255?Voice_Play,               ;if X0!= 0 ,then Play Voice
                  X0=X1-1,Voice_Play                ;if X0= 0 ,then
                                                    ;Set X0=X1-1 and Play Final Voice

;--------------------------------------------------------------------------------------------------------------------------------------------
;Voice_Play
;-------------------------------------------------------------------------------------------------------------------------------------------
Voice_Play:PlayV(Ch0,X0),Stop    ;Play Voice and Don't Inc X0
First_Play:R5=1,R4=0,PlayV(Ch0,X0),Stop

[Background1]
");
            }
        }

        /// <summary>
        /// Writes the full script used for all other OTP ids, and by Import's "default" branch
        /// regardless of id. It keeps the eight keys of the 8-pin script and adds output handling.
        /// Out1 drives FD on PD0, and port C is set to [0 0 1 0] at power-on and after each stop.
        /// Every PlayV joins [BG1], the Background1 loop that alternates two port C patterns with
        /// 0.166 s delays. One cycle takes 2 × 0.166 = 0.332 s, about 3 Hz, matching the script's
        /// own "Flash 3Hz" note.
        /// </summary>
        protected override void WriteDefaultFile(string filePath) {
            using (var sw = new StreamWriter(new FileStream(filePath, FileMode.Create), Encoding.UTF8)) {
                // The ICBody value differs among the three scripts; each names the chip type that
                // goes with its own pin layout.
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
;Output:
;PC0:Busy High		(Voice Playing)
;PC1:Busy Low       (Voice Playing)
;PC1:Flash 3Hz
;PC2:Flash 3Hz
;PD0:FD 3/4 Sink

;RAM Define:
;X0:Voice_Play_Count
;X1:Voice_Total_Count
;R4:HoldKey RAM
;R5:FirstPlay RAM

;---------------------------------------------------------------------

[Option]
ICBody         = NY5Q342A
Client         = Quaneno
Voltage        = 3.0V
FD             = 3/4S
PWM Current    = Large
Clock          = 1MHz
TimeBase       = 0.512ms

[Voice File]


[I/O]
;      Input Pin
;          No.     1     2     3     4     5     6     7     8
;          Name    PA0   PA1   PA2   PA3   PB0   PB1   PB2   PB3
;          Key     TR1   TR2   TR3   TR4   TR5   TR6   TR7   TR8
;
;      Output Pin
;          No.     1     2     3     4     5     6     7
;          Name    PC0   PC1   PC2   PC3   PD0   PD1   PD2
;
PA.0 = [Direction:input, InputType:pull-high, Trigger:low]
PA.1 = [Direction:input, InputType:pull-high, Trigger:low]
PA.2 = [Direction:input, InputType:pull-high, Trigger:low]
PA.3 = [Direction:input, InputType:pull-high, Trigger:low]
PB.0 = [Direction:input, InputType:pull-high, Trigger:low]
PB.1 = [Direction:input, InputType:pull-high, Trigger:low]
PB.2 = [Direction:input, InputType:pull-high, Trigger:low]
PB.3 = [Direction:input, InputType:pull-high, Trigger:low]
Input_Resistor = [PA.0:Weak, PA.1:Weak, PA.2:Weak, PA.3:Weak, PB.0:Weak, PB.1:Weak, PB.2:Weak, PB.3:Weak]

[Input State]
Key1: TR1 TR2 TR3/TR3F TR4/TR4F TR5 TR6 TR7 TR8


[Output State]
Out1: X X X X FD X X

[Subroutine]
;Set Parameter
;1. Voice_Total_Count (X1)
;2. Volume
;3. Channel Voice Output
Initial:X0 = 0,X1 = 1,Vol = 15

[Path]
PowerOn:Initial,PC=[0 0 1 0],Out1,Key1  ;X0:Voice_Play_Count

;--------------------------------------------------------------------------------------------------------------------------------------------
;PA0:On/Off Key (Retrigger)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output
           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)
           X0++,                                    ;so,X0 index don't add again,Check X0 = X1
           Chk_VC_Equ_TC

Stop_voice:Stop,PC=[0 0 1 0],R5=0?Set_State
Set_State :R5=1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA1:Play Key (E/U/I)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR2 :   @voice?Skip,R5!=1?First_Play,                  ;if Voice Play , Play Key Press No Function
        R4=2?Chk_VC_Equ_TC,                            ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)
        X0++,                                          ;so,X0 index don't add again,Check X0 = X1
        Chk_VC_Equ_TC

Skip:   key1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA2:Play Key (L/H/x)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR3      :R4=1,PlayV(Ch0,X0)&[BG1],
          X0++,X0!=X1?Check_PA2_Hold,                  ;if Voice End & X0!= X1,then Check PA2 Key Hold
          X0=0,Check_PA2_Hold                       ;if Voice End & X0= X1 ,then
                                                    ;Reset X0=0 and Check PA2 Key Hold
Check_PA2_Hold:R4=1?TR3                             ;if PA2 Key Hold ,then Play Next Voice

TR3F     :R5=1,@voice?TR3F_Inc,TR3F_Stop           ;if Key Release ,then Stop Voice and Output
TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop
TR3F_Stop:Stop,PC=[0 0 1 0]



;--------------------------------------------------------------------------------------------------------------------------------------------
;PA3:Play Key (E/H/x)
;--------------------------------------------------------------------------------------------------------------------------------------------
TR4      :PlayV(Ch0,X0)&[BG1],TR4F_Stop
                                                    ;Reset X0=0 and Check PA3 Key Hold
TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add
TR4F_Stop:Stop,PC=[0 0 1 0]

;--------------------------------------------------------------------------------------------------------------------------------------------
;PB0:Forward Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR5:    R5!=1?First_Play,                               ;Check R5,if R5=0,mean first play
        R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1
        X0++,                                           ;Play Forward Voice
        Chk_VC_Equ_TC                                   ;Check X0 = X1



;--------------------------------------------------------------------------------------------------------------------------------------------
;PB1:Backward Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR6:    R5!=1?First_Play,                               ;Check R5,if R5=0,mean first play
        R4=2?TR6_Dec_1,                                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times
        X0--,                                           ;Play Backward Voice
        Chk_VC_Small_Zero                               ;Check X0 < 0

TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero
TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero




;--------------------------------------------------------------------------------------------------------------------------------------------
;PB2:Volume Up Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR7:    Vol++,Vol++

;--------------------------------------------------------------------------------------------------------------------------------------------
;PB3:Volume Down Key
;--------------------------------------------------------------------------------------------------------------------------------------------
TR8     :Vol!=1?Vol_Down                            ;if Preset Odd Vol  , Dec Vol to Final = 1
                                                    ;if Preset Even Vol , Dec Vol to Final = 0
Vol_Down:Vol--,Vol--

;--------------------------------------------------------------------------------------------------------------------------------------------
;Check Vocie_Count = Total Count
;--------------------------------------------------------------------------------------------------------------------------------------------
Chk_VC_Equ_TC    :R4=0,
                  X0!=X1?Voice_Play,                ;if X0!= X1 ,then Play Voice
                  X0=0,Voice_play                   ;if X0 = X1 ,then Reset X0=0 and Play First Voice

;--------------------------------------------------------------------------------------------------------------------------------------------
;Check Vocie_Count < 0
;-------------------------------------------------------------------------------------------------------------------------------------------
Chk_VC_Small_Zero:R4=0,
                  X0!=255?Voice_Play,               ;if X0!= 0 ,then Play Voice
                  X0=X1-1,Voice_Play                ;if X0= 0 ,then
                                                    ;Set X0=X1-1 and Play Final Voice

;--------------------------------------------------------------------------------------------------------------------------------------------
;Voice_Play
;-------------------------------------------------------------------------------------------------------------------------------------------
Voice_Play:PlayV(Ch0,X0)&[BG1],Stop,PC=[0 0 1 0]    ;Play Voice and Don't Inc X0
First_Play:R5=1,R4=0,PlayV(Ch0,X0)&[BG1],Stop,PC=[0 0 1 0]

[Background1]

;----------------------------------------------------------
;Flash 3Hz , Busy Hi
;----------------------------------------------------------
BG1:    PC=[0 1 0 1],delay(0.166s),PC=[1 0 0 1],delay(0.166s),BG1");
            }
        }
    }
}
