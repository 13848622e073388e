/*
 * Stores, checks and exports an encrypted Q-code script for the Ny4A chip family. Import either
 * writes the built-in template or parses a user file and copies its text to the path from
 * GetConfigPath, then encrypts that file in place. Export first recreates the template if the
 * stored file is missing or empty, then decrypts it to a separate copy. ExportFile runs the
 * option, audio-file, subroutine and path replacement steps over that copy using the project
 * config, writes the result as UTF-8 to the requested file and deletes the copy. Parser only
 * checks that a file's declared chip type names the Ny4A family.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.AvalonEdit.Document;
using Mp3Like.Domain.Qcode.Project.ExportQcData;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QCode.Wpf.Utils;

namespace Mp3Like.Domain.Qcode.Project
{
    /// <summary>
    /// code file for ny4a.
    /// </summary>
    public sealed class ImportExportNy4A : AbstractImportExportQc
    {
        /// <summary>
        /// The stored script must exist before exporting. When it is missing, or IsEmptyFile
        /// reports it empty, the default template is written and encrypted, so the decrypt step
        /// below sees the same encrypted form an import leaves behind.
        /// </summary>
        public override ExportProjectResult Export(ProjectConfig config, string filePath)
        {
            try
            {
                string decryptFilePath;
                var defaultFilePath = this.GetConfigPath();
                if (!File.Exists(defaultFilePath) || IsEmptyFile(defaultFilePath))
                {
                    this.WriteDefaultFile(defaultFilePath);
                    FileUtility.EncryptFile(defaultFilePath);
                }

                // DecryptFile returns the path of a plain-text copy through its out parameter.
                // ExportFile reads from that copy and deletes it in its finally block.
                FileUtility.DecryptFile(defaultFilePath, out decryptFilePath);
                return this.ExportFile(config, decryptFilePath, filePath);

            }
            catch (Exception ex)
            {
                // Any failure here, such as a config path that cannot be written or decrypted, is
                // reported only as IsExport = false. The message is read into a local and goes no
                // further.
                var log = ex.Message;
                return new ExportProjectResult { IsExport = false };
            }
        }

        /// <summary>
        /// Returns true once the stored script has been written and encrypted. Any exception along
        /// the way yields false instead.
        /// </summary>
        public override bool Import(string filePath)
        {
            try
            {
                var defaultFilePath = GetConfigPath();
                // The literal "default", in any letter case, is a keyword and not a path. For
                // example, "DEFAULT" and "Default" both reset the stored script to the built-in
                // template.
                if (string.Compare(filePath, "default", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.WriteDefaultFile(defaultFilePath);
                }
                else
                {
                    // ParseDocument runs before anything is written. If it throws, the catch
                    // returns false and the stored script is left as it was.
                    var document = GetTextEditorDocument(filePath);
                    this.ParseDocument(document);
                    // Passing false for append overwrites the previous stored script. This
                    // constructor writes UTF-8 without a byte-order mark, whereas the other
                    // writers in this class pass Encoding.UTF8, which emits one.
                    using (var streamWriter = new StreamWriter(defaultFilePath, false))
                    {
                        streamWriter.Write(document.Text);
                    }
                }

                // Both successful branches reach this line, so a stored script written by Import
                // ends up encrypted, which is what Export's decrypt step expects.
                FileUtility.EncryptFile(defaultFilePath);
                return true;
            }
            catch (Exception ex)
            {
                var log = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Succeeds only if the parsed chip type, upper-cased, contains the Ny4A family string from
        /// EnumUtils. On success errorMsg is empty; otherwise it holds dictionary message 14
        /// formatted with that family string.
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg)
        {
            var chipName = EnumUtils.GetString(NyChipFamily.Ny4A);
            try
            {
                errorMsg = string.Empty;
                var parserInfo = this.GetParserInformation(filePath, out var _);
                // A null result from GetParserInformation fails in the same way as a chip of
                // another family. The chip text is upper-cased before the substring test, but the
                // family string is used exactly as EnumUtils returns it.
                if (parserInfo == null || !parserInfo.CurrentChip.ChipType.ToString().ToUpper().Contains(chipName))
                {
                    var currentMsg = MessageDictionary.GetMessage(14);
                    errorMsg = string.Format(currentMsg, chipName);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // An exception while reading or parsing produces the same message as a chip
                // mismatch, so callers cannot tell the two cases apart from errorMsg alone.
                var log = ex.Message;
                var currentMsg = MessageDictionary.GetMessage(14);
                errorMsg = string.Format(currentMsg, chipName);
                return false;
            }
        }

        /// <summary>
        /// Fills the script read from decryptFilePath with project data and writes it to
        /// qcFilePath. ResourcePath carries whatever ReplaceOptionsSection adds to the list, and it
        /// is returned even when the export fails.
        /// </summary>
        private ExportProjectResult ExportFile(ProjectConfig config, string decryptFilePath, string qcFilePath)
        {
            var resourcePath = new List<string>();
            var exportResult = false;
            try
            {
                // The section replacers add their edits to this list, and ComplexReplace applies
                // the collected items to the Q-code document after all four have run.
                var complexReplaceItems = new List<IComplexReplaceItem>();
                var qcInfo = this.GetQCodeInfo(decryptFilePath);

                // MainVolume 1 maps to "Normal". Any other value maps to "Large", and so does an
                // Option that is not an AbstractQcOption, because the null-propagated comparison
                // with 1 is false.
                var volume = (config.Option as AbstractQcOption)?.MainVolume == 1 ? "Normal" : "Large";
                // Without a Q-code document, no section step runs and complexReplaceItems stays
                // empty before ComplexReplace is called.
                if (qcInfo.QCodeTextEditorDocument != null)
                {
                    ReplaceOptionsSection(qcInfo, config, complexReplaceItems, volume, ref resourcePath, string.Empty, string.Empty);
                    ReplaceAudioFilesSection(qcInfo, config, complexReplaceItems, NyChipFamily.Ny4A);
                    ReplaceSubroutineSection(qcInfo, config, complexReplaceItems);
                    ReplacePathSection(qcInfo, config, complexReplaceItems);

                    qcInfo.QCodeTextEditorDocument.UpdateView();
                }

                ComplexReplace(qcInfo.QCodeTextEditorDocument, complexReplaceItems);
                // Creates or overwrites the output file as UTF-8 with a byte-order mark. The text
                // comes from TextEditorDocument, while the edits above target
                // QCodeTextEditorDocument.
                using (var streamWriter = new StreamWriter(qcFilePath, false, Encoding.UTF8))
                {
                    streamWriter.Write(qcInfo.TextEditorDocument.Text);
                }

                exportResult = true;
            }
            catch (Exception)
            {
                // The catch turns any failure into IsExport = false instead of throwing. Together
                // with the finally block, the decrypted plain-text copy is removed on every path
                // out of the try.
                FileUtility.DeleteFile(decryptFilePath);
                exportResult = false;
            }
            finally
            {
                FileUtility.DeleteFile(decryptFilePath);
            }

            return new ExportProjectResult
            {
                IsExport = exportResult,
                ResourcePath = resourcePath
            };
        }

        /// <summary>
        /// Writes the built-in Ny4A template, truncating qcFilePath through FileMode.Create. In
        /// this class it is used when Export finds the stored file missing or empty, and when
        /// Import gets the "default" keyword.
        /// </summary>
        protected override void WriteDefaultFile(string qcFilePath)
        {
            using (var streamWriter = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), Encoding.UTF8))
            {
                // Lines beginning with ';' are comments in the script. This header records each
                // pin's role and the RAM registers the path logic uses.
                streamWriter.WriteLine(";---------------------------------------------------------------------");
                streamWriter.WriteLine(";Input:");
                streamWriter.WriteLine(";PA0:On/OFF Key\t\t(Retrigger)");
                streamWriter.WriteLine(";PA1:Play Key\t\t(E/U/I)");
                streamWriter.WriteLine(";PA2:Play Key\t\t(L/H/x)");
                streamWriter.WriteLine(";PA3:Play Key\t\t(E/H/x)");
                streamWriter.WriteLine(";PB0:Forward Key    (Retrigger)");
                streamWriter.WriteLine(";PB1:Backward Key\t(Retrigger)");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";Output:");
                streamWriter.WriteLine(";PB2/PB3:Flash 3Hz");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";RAM Define:");
                streamWriter.WriteLine(";X0:Voice_Play_Count");
                streamWriter.WriteLine(";X1:Voice_Total_Count");
                streamWriter.WriteLine(";R4:HoldKey RAM");
                streamWriter.WriteLine(";R5:FirstPlay RAM");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";---------------------------------------------------------------------");
                // The template's option values: IC body, client and voltage.
                streamWriter.WriteLine("[Option]");
                streamWriter.WriteLine("ICBody = NY4B105A");
                streamWriter.WriteLine("Client = Quaneno");
                streamWriter.WriteLine("Voltage = 3.0V");
                streamWriter.WriteLine("");
                // The voice file section is left empty in the template.
                streamWriter.WriteLine("[Voice File]");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("[I/O]");
                // These comment tables tie the six input pins to trigger labels TR1 to TR6 and
                // list the two output pins, PB2 and PB3.
                streamWriter.WriteLine(";      Input Pin");
                streamWriter.WriteLine(";          No.     1     2     3     4     5     6");
                streamWriter.WriteLine(";          Name    PA0   PA1   PA2   PA3   PB0   PB1");
                streamWriter.WriteLine(";          Key     TR1   TR2   TR3   TR4   TR5   TR6");
                streamWriter.WriteLine(";");
                streamWriter.WriteLine(";      Output Pin");
                streamWriter.WriteLine(";          No.     1     2");
                streamWriter.WriteLine(";          Name    PB2   PB3");
                streamWriter.WriteLine(";");
                // All six inputs are configured the same way: input direction, pull-high, initial
                // low, busy low. Each one is also listed as weak in Input_Resistor.
                streamWriter.WriteLine("PA.0 = [Direction: Input, InputType: pull-high, Initial: low, Busy: low]");
                streamWriter.WriteLine("PA.1 = [Direction: Input, InputType: pull-high, Initial: low, Busy: low]");
                streamWriter.WriteLine("PA.2 = [Direction: Input, InputType: pull-high, Initial: low, Busy: low]");
                streamWriter.WriteLine("PA.3 = [Direction: Input, InputType: pull-high, Initial: low, Busy: low]");
                streamWriter.WriteLine("PB.0 = [Direction: Input, InputType: pull-high, Initial: low, Busy: low]");
                streamWriter.WriteLine("PB.1 = [Direction: Input, InputType: pull-high, Initial: low, Busy: low]");
                streamWriter.WriteLine("Input_Resistor = [PA.0:weak, PA.1:weak, PA.2:weak, PA.3:weak, PB.0:weak, PB.1:weak]");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("[Input State]");
                // Key1 is the input state that the path enters after power-on. TR3F and TR4F are
                // the entries the script defines for the release of TR3 and TR4.
                streamWriter.WriteLine("Key1:\tTR1    TR2    TR3/TR3F    TR4/TR4F    TR5    TR6");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("[Subroutine]");
                streamWriter.WriteLine(";Set Parameter");
                streamWriter.WriteLine(";1. Voice_Total_Count (X1)");
                // Initial sets the play index X0 to 0 and the total count X1 to 5. The path logic
                // wraps X0 back to 0 when it reaches X1.
                streamWriter.WriteLine("Initial:X0=0,X1=5");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("[Path]");
                // On power-on the script runs Initial, then goes to the Key1 input state.
                streamWriter.WriteLine("PowerOn:Initial,Key1                    ;X0:Voice_Play_Count");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PA0:On/Off Key (Retrigger)");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR1 stops a playing voice and runs First_Play if R5 is not yet 1. When R4=2, a
                // PA2/PA3 release has already advanced X0, so the increment is skipped before the
                // count check.
                streamWriter.WriteLine("TR1       :@voice?Stop_Voice,R5!=1?First_Play,      ;if Voice Play , Stop Voice and Output");
                streamWriter.WriteLine("           R4=2?Chk_VC_Equ_TC,                      ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2)");
                streamWriter.WriteLine("           X0++,                                    ;so,X0 index don't add again,Check X0 = X1");
                streamWriter.WriteLine("           Chk_VC_Equ_TC");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("Stop_voice:Stop,PB=0x0,R5=0?Set_State");
                streamWriter.WriteLine("Set_State :R5=1");
                // The "\n\n" argument plus WriteLine's own line ending puts three line breaks in
                // the template.
                streamWriter.WriteLine("\n\n");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PA1:Play Key (E/U/I)");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR2 does nothing while a voice plays: it jumps to Skip, which returns to Key1.
                // Otherwise it follows the same first-play and index logic as TR1.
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
                // TR3 sets R4=1, plays voice X0 with BG1 in the background, and then advances X0.
                // For example, with X1=5, X0 goes from 4 to 5 and is reset to 0. The entry repeats
                // while R4 is still 1.
                streamWriter.WriteLine("TR3      :R4=1,PlayV(X0)&[BG1],");
                streamWriter.WriteLine("          X0++,X0!=X1?Check_PA2_Hold,       \t    \t ;if Voice End & X0!= X1,then Check PA2 Key Hold");
                streamWriter.WriteLine("          X0=0,Check_PA2_Hold                    \t;if Voice End & X0= X1 ,then");
                streamWriter.WriteLine("                                                 \t;Reset X0=0 and Check PA2 Key Hold");
                streamWriter.WriteLine("Check_PA2_Hold:R4=1?TR3                          \t;if PA2 Key Hold ,then Play Next Voice");
                streamWriter.WriteLine("");
                // On release, TR3F marks R5=1. If a voice is still playing it advances X0,
                // wrapping at X1, and sets R4=2 so the next key press does not advance the index
                // again. It then stops playback and clears PB.
                streamWriter.WriteLine("TR3F     :R5=1,@voice?TR3F_Inc,R4=2,TR3F_Stop \t\t\t ;if Key Release ,then Stop Voice and Output");
                streamWriter.WriteLine("TR3F_Inc :R4=2,X0++,X0!=X1?TR3F_Stop,X0=0,TR3F_Stop ;Set R4=2,mean X0 index has been add");
                streamWriter.WriteLine("TR3F_Stop:Stop,PB=0x0");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PA3:Play Key (E/H/x)");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR4 plays voice X0 once and then stops. On release, TR4F advances X0 with the
                // same wrap rule and sets R4=2.
                streamWriter.WriteLine("TR4      :PlayV(X0)&[BG1],TR4F_Stop");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("TR4F     :R5=1,R4=2,X0++,X0!=X1?TR4F_Stop,X0=0,TR4F_Stop ;Set R4=2,mean X0 index has been add");
                streamWriter.WriteLine("TR4F_Stop:Stop,PB=0x0");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PB0:Forward Key");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR5 steps forward. It uses First_Play on the first press, otherwise advances X0
                // unless R4=2, then goes to Chk_VC_Equ_TC.
                streamWriter.WriteLine("TR5:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                streamWriter.WriteLine("    R4=2?Chk_VC_Equ_TC,                             ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index don't add again,Check X0 = X1");
                streamWriter.WriteLine("    X0++,                                   \t    ;Play Forward Voice");
                streamWriter.WriteLine("    Chk_VC_Equ_TC                                \t;Check X0 = X1");
                streamWriter.WriteLine("\n\n");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";PB1:Backward Key");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // TR6 steps backward. When R4=2 the index was already advanced, so it is
                // decremented twice, through TR6_Dec_1.
                streamWriter.WriteLine("TR6:R5!=1?First_Play,                            \t;Check R5,if R5=0,mean first play");
                streamWriter.WriteLine("    R4=2?TR6_Dec_1,                                 \t ;if PA2/PA3 Before Trigger , mean X0 index has been added (R4=2),X0 index must dec two times");
                streamWriter.WriteLine("    X0--,                                   \t    ;Play Backward Voice");
                streamWriter.WriteLine("    Chk_VC_Small_Zero                            \t;Check X0 < 0");
                streamWriter.WriteLine("");
                // The script treats 255 as the value X0 reaches when decremented below zero. For
                // example, with X0=0 and X1=5 in TR6_Dec_1, X0-- gives 255, so TR6_Dec_2 sets X0=4
                // and decrements it again to 3.
                streamWriter.WriteLine("TR6_Dec_1:X0--,X0=255?TR6_Dec_2,X0--,Chk_VC_Small_Zero");
                streamWriter.WriteLine("TR6_Dec_2:X0=X1-1,X0--,Chk_VC_Small_Zero");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";Check Vocie_Count = Total Count");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Clears R4 and wraps the index: with X1=5, an X0 of 5 becomes 0, and any smaller
                // value plays as is.
                streamWriter.WriteLine("Chk_VC_Equ_TC    :R4=0,");
                streamWriter.WriteLine("                  X0!=X1?Voice_Play,             \t;if X0!= X1 ,then Play Voice");
                streamWriter.WriteLine("                  X0=0,Voice_play                \t;if X0 = X1 ,then Reset X0=0 and Play First Voice");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";Check Vocie_Count < 0");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Clears R4 and handles underflow: an X0 of 255 becomes X1-1, so with X1=5 the
                // last voice, index 4, plays.
                streamWriter.WriteLine("Chk_VC_Small_Zero:R4=0,");
                streamWriter.WriteLine("                  X0!=255?Voice_Play,            \t;if X0!= 0 ,then Play Voice");
                streamWriter.WriteLine("                  X0=X1-1,Voice_Play             \t;if X0= 0 ,then");
                streamWriter.WriteLine("                                                 \t;Set X0=X1-1 and Play Final Voice");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriter.WriteLine(";Voice_Play");
                streamWriter.WriteLine(";--------------------------------------------------------------------------------------------------------------------------------------------");
                // Voice_Play leaves X0 unchanged. First_Play also sets R5=1, so later key presses
                // skip the first-play branch.
                streamWriter.WriteLine("Voice_Play:PlayV(X0)&[BG1],Stop,PB=0x0    \t\t\t;Play Voice and Don't Inc X0");
                streamWriter.WriteLine("First_Play:R5=1,PlayV(X0)&[BG1],Stop,PB=0x0");
                streamWriter.WriteLine("\n\n\n"); 
                streamWriter.WriteLine("[Background1]");
                streamWriter.WriteLine("");
                streamWriter.WriteLine(";----------------------------------------------------------");
                streamWriter.WriteLine(";Flash 3Hz , Busy Hi");
                streamWriter.WriteLine(";----------------------------------------------------------");
                // BG1 toggles PB bits 0 and 1 in opposite phase with 0.166 s delays and loops on
                // itself. That gives a period of about 0.332 s, roughly the 3 Hz named in the
                // comment.
                streamWriter.WriteLine("BG1:PB=[0 1 x x],delay(0.166),PB=[1 0 x x],delay(0.166),BG1");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("");
                streamWriter.WriteLine("");
            }
        }
    }
}
