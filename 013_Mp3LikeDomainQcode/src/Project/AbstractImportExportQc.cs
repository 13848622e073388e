using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Utils;
using Mp3Like.Domain.Qcode.Project.ExportQcData;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Domain;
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
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Mp3Like.Domain.Qcode.Project
{
    /// <summary>
    /// Subclasses supply Export, Import, Parser and WriteDefaultFile; the protected helpers below
    /// hold the shared parsing, section lookup, edit-building and file-copy logic they can combine.
    /// </summary>
    public abstract class AbstractImportExportQc : AbstractDomainObject, IImportExportFile
    {
        /// <summary>
        /// Section names are passed to the compilation unit's Sections indexer or to TryGetSection;
        /// the public ones can also be used outside this class hierarchy.
        /// </summary>
        protected const string OptionSectionName = "Option";
        protected const string PathSectionName = "Path";
        public const string VoiceFileSectionName = "Voice File";
        public const string MelodyDatabaseSectionName = "Melody Database";
        public const string SpiFlashSectionName = "SPI Flash";
        public const string MemorySectionName = "Memory";
        public const string VrSectionName = "VR";
        public const string RecordSectionName = "Record";
        protected const string SubroutineSectionName = "Subroutine";
        /// <summary>
        /// Statement names inside sections. FindStatementInSectionByName,
        /// FindVariablePrimitiveExpressionByName and FindCodeExpressionStatementByName all compare
        /// them ignoring case, so "icbody" in a file matches ICBody.
        /// </summary>
        protected const string IcBodyName = "ICBody";
        protected const string InitialName = "Initial";
        protected const string PowerOnName = "PowerOn";
        protected const string PwmCurrentName = "PWM Current";
        protected const string VoiceOutputName = "Voice Output";
        protected const string X0Name = "X0";
        protected const string X1Name = "X1";
        protected const string VolName = "Vol";
        protected const string PpGainName = "PP_Gain";
        protected const string GainName = "Gain";
        protected const string HighClockFrequencyName = "High_Clock_Frequency";
        protected const string LvrName = "LVR";
        protected const string HighClockSourceName = "High_Clock_Source";
        protected const string LowClockSourceName = "Low_Clock_Source";
        protected const string PackageTestName = "Package_Test";
        protected const string PackageTestInputName = "Package_Test_Input";
        protected const string PackageTestOutputName = "Package_Test_Output";
        protected const string CommonOtpCodeName = "Common_OTP_Code";
        protected const string CommonOtpRefBinName = "Common_OTP_Ref_Bin";

        /// <summary>
        /// The variable name in the Memory section that holds the SPI file. ReplaceSpiFlashSection
        /// writes it, and GetSpiProjectPathList reads it back with an ordinal, case-sensitive
        /// comparison, unlike the other name lookups.
        /// </summary>
        protected const string Spi0FileName = "SPI0_FIle";
        
        public abstract ExportProjectResult Export(ProjectConfig config, string filePath);

        public abstract bool Import(string filePath);

        public abstract bool Parser(string filePath, out string errorMsg);

        protected abstract void WriteDefaultFile(string filePath);

        /// <summary>
        /// Every construction adds another handler to the process-wide AssemblyResolve event, so
        /// dependencies the runtime cannot locate are looked for beside this assembly.
        /// </summary>
        protected AbstractImportExportQc()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;            
        }
	    /// <summary>
	    /// Runs only after normal assembly probing fails. The simple name is taken from the
	    /// requested display name, with version, culture and key parts dropped, and
	    /// "&lt;name&gt;.dll" is looked up in the folder of the assembly that defines
	    /// AbstractImportExportQc.
	    /// </summary>
	    private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // CodeBase is a URI, so it goes through Uri.LocalPath to get a file system path before
            // its directory is taken.
            string folderPath = Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(AbstractImportExportQc)).CodeBase).LocalPath);
            string assemblyName = new AssemblyName(args.Name).Name;
            string assemblyPath = folderPath + "\\" + assemblyName + ".dll";
            if (!File.Exists(assemblyPath))
            {
                // Returning null tells the runtime this handler cannot supply the assembly, and
                // the load keeps failing as it would without the handler.
                return null;
            }
            return Assembly.LoadFrom(assemblyPath);
        }        

        public string ConfigPath { get; set; }

        public string ProjectDirectory { get; set; }

        public virtual void SetProjectDirectory(string path)
        {
            this.ProjectDirectory = path;
        }

        public virtual void SetConfigPath(string path)
        {
            this.ConfigPath = path;
        }

        public virtual string GetConfigPath()
        {
            return this.ConfigPath;
        }

        /// <summary>
        /// Reparses the file and reads the Common_OTP_Ref_Bin assignment from its Option section. A
        /// relative value is resolved against the QCode file's own folder: for filePath
        /// "work\song.qc" and value "otp.bin" the result is "work\otp.bin", while a rooted value is
        /// returned as written. Returns an empty string when parsing yields nothing, the unit is of
        /// another type, the option is missing, or any exception occurs.
        /// </summary>
        public virtual String GetCommonOtpCodeBinPath(String filePath)
        {
            try
            {
                QCodeParser qCodeParser = null;
                // GetParserInformation reads the whole file and hands back the parser through the
                // out parameter; the parser's CompileUnit, not the returned ParseInformation,
                // carries the sections used below.
                ParseInformation parseInformation = this?.GetParserInformation(filePath, out qCodeParser);
                if (parseInformation == null)
                {
                    return String.Empty;
                }

                QCodeCodeCompilationUnit QCodeCodeCompilationUnit = qCodeParser.CompileUnit as QCodeCodeCompilationUnit;
                if (QCodeCodeCompilationUnit == null)
                {
                    return String.Empty;
                }

                // When the Option section is missing, the null section makes
                // FindStatementInSectionByName report no match with a null statement, and the type
                // check below returns an empty string.
                CodeSection optionSection = QCodeCodeCompilationUnit.Sections[OptionSectionName];
                CodeStatement existedVariableAssignStatement;
                FindStatementInSectionByName(optionSection, CommonOtpRefBinName, out existedVariableAssignStatement);
                // Only an assignment counts; an IO state or path statement with the same name also
                // matches the lookup, but it is rejected here.
                if (!(existedVariableAssignStatement is CodeVariableAssignStatement))
                {
                    return String.Empty;
                }

                // The text of the assigned expression is used directly as the path, without
                // further parsing.
                String relativePath = ((CodeVariableAssignStatement)existedVariableAssignStatement).InitExpression.ToString();
                return Path.IsPathRooted(relativePath) ? relativePath : Path.Combine(Path.GetDirectoryName(filePath), relativePath);
            }
            catch (Exception ex)
            {
                // Every exception, including a missing or unreadable file, ends as an empty
                // string, so callers cannot tell failure apart from an absent option.
                String error = ex.Message;
                return String.Empty;
            }
        }

        /// <summary>
        /// True only when the Option section assigns Common_OTP_Code a value whose lowercase text
        /// is exactly "enable": "Enable" and "ENABLE" give true, while "disable", a missing option,
        /// an empty Option section, a parse failure or any exception give false.
        /// </summary>
        public virtual Boolean IsEnableCommonOtpCode(String filePath)
        {
            try
            {
                QCodeParser qCodeParser = null;
                ParseInformation parseInformation = this?.GetParserInformation(filePath, out qCodeParser);
                if (parseInformation == null)
                    return false;

                QCodeCodeCompilationUnit qCodeCodeCompilationUnit = qCodeParser.CompileUnit as QCodeCodeCompilationUnit;
                // The null-conditional operator turns a compilation unit of another type into a
                // null section, which the check below treats as false.
                CodeSection optionSection = qCodeCodeCompilationUnit?.Sections[OptionSectionName];
                if (optionSection == null || optionSection.Statements.Count <= 0)
                    return false;

                CodeStatement existedVariableAssignStatement = null;
                FindStatementInSectionByName(optionSection, CommonOtpCodeName, out existedVariableAssignStatement);
                if (!(existedVariableAssignStatement is CodeVariableAssignStatement))
                {
                    return false;
                }

                return ((CodeVariableAssignStatement)existedVariableAssignStatement).InitExpression.ToString().ToLower() == "enable";
            }
            catch (Exception ex)
            {
                String error = ex.Message;
                return false;
            }
        }
        

        /// <summary>
        /// Collects SPI file paths from a QCode file. The SPI Flash section is preferred, and each
        /// expression statement in it contributes one path; only when that section is missing or
        /// empty is the Memory section used, and then only its first SPI0_FIle assignment. Relative
        /// paths are resolved against the QCode file's folder. The list may be empty, and on an
        /// exception it is returned holding whatever was added before the failure.
        /// </summary>
        public virtual List<String> GetSpiProjectPathList(String filePath)
        {
            List<String> spiFilePathList = new List<String>();
            try
            {
                QCodeParser qCodeParser = null;
                ParseInformation parseInformation = this?.GetParserInformation(filePath, out qCodeParser);
                if (parseInformation == null)
                    return spiFilePathList;

                QCodeCodeCompilationUnit qCodeCodeCompilationUnit = qCodeParser.CompileUnit as QCodeCodeCompilationUnit;
                if (qCodeCodeCompilationUnit == null)
                    return spiFilePathList;

                CodeSection spiFlashSection;
                // The Statements.Count check means an SPI Flash section with no statements falls
                // through to the Memory section instead of returning an empty list.
                if (qCodeCodeCompilationUnit.TryGetSection(SpiFlashSectionName, out spiFlashSection) && spiFlashSection != null && spiFlashSection.Statements.Count > 0)
                {
                    // OfType keeps only expression statements, so assignments or other statements
                    // in the SPI Flash section add nothing.
                    foreach (var item in spiFlashSection.Statements.OfType<CodeExpressionStatement>())
                    {
                        var path = Path.IsPathRooted(item.ToString()) ? item.ToString() : Path.Combine(Path.GetDirectoryName(filePath), item.ToString());
                        spiFilePathList.Add(path);
                    }
                    return spiFilePathList;
                }

                CodeSection memorySection;
                if (qCodeCodeCompilationUnit.TryGetSection(MemorySectionName, out memorySection) && memorySection != null && memorySection.Statements.Count > 0)
                {
                    foreach (var item in memorySection.Statements.OfType<CodeVariableAssignStatement>())
                    {
                        // This comparison is ordinal and case-sensitive, so a Memory assignment
                        // written as "spi0_file" is not taken, although other lookups in this
                        // class ignore case.
                        if (item.Name != Spi0FileName)
                            continue;

                        var path = Path.IsPathRooted(item.InitExpression.ToString()) ? item.InitExpression.ToString() : Path.Combine(Path.GetDirectoryName(filePath), item.InitExpression.ToString());
                        spiFilePathList.Add(path);
                      
                        // The loop stops after the first match, so the Memory branch adds at most
                        // one path.
                        break;
                    }
                    // A non-empty Memory section without SPI0_FIle still returns here, with an
                    // empty list.
                    return spiFilePathList;
                }


                return spiFilePathList;
            }
            catch (Exception ex)
            {
                String error = ex.Message;
                return spiFilePathList;
            }
        }

        /// <summary>
        /// 根据QCode文件路径读取文件, 返回相应的QCode信息
        /// </summary>
        /// <param name="decryptFilePath">QCode文件路径</param>
        /// <returns>QCode信息对象</returns>
        protected QCodeInfo GetQCodeInfo(String decryptFilePath)
        {
            // The editor wrapper is built over the same TextDocument that is parsed, and
            // GetCodeGenerator depends on that pairing: it edits through the wrapper and then
            // reparses the TextDocument. The three objects are returned together so that replace
            // items created later refer to statements parsed from the text they will edit.
            TextDocument textEditorDocument = this.GetTextEditorDocument(decryptFilePath);
            TextEditorDocument document = new TextEditorDocument(textEditorDocument);
            QCodeCodeCompilationUnit qCodeCodeCompilationUnit = this.GetCodeGenerator(document, textEditorDocument);
            return new QCodeInfo() { TextEditorDocument = textEditorDocument, QCodeTextEditorDocument = document, QCodeCodeCompilationUnit = qCodeCodeCompilationUnit };
        }

        protected TextDocument GetTextEditorDocument(String decryptFilePath)
        {
            TextDocument textEditorDocument = new TextDocument();
            // Opened read-only with FileShare.Read, so other readers are not blocked; a missing
            // file throws FileNotFoundException, which the query methods catch and the protected
            // import and export paths leave to their caller.
            using (FileStream fileStream = new FileStream(decryptFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // UTF-8 is the encoding given to AvalonEdit's FileReader for text whose stream
                // does not itself show another encoding.
                using (StreamReader stream = FileReader.OpenStream(fileStream, Encoding.UTF8))
                {
                    textEditorDocument.Text = stream.ReadToEnd();
                }
            }
            return textEditorDocument;
        }

        protected QCodeCodeCompilationUnit GetCodeGenerator(TextEditorDocument document, TextDocument textEditorDocument)
        {
            // For an empty document, an empty snippet expression is inserted at the end through
            // the wrapper and the TextDocument is parsed a second time, so the returned unit comes
            // from the edited text rather than from the first parse of nothing.
            QCodeCodeCompilationUnit QCodeCodeCompilationUnit = this.ParseDocument(textEditorDocument);
            if (document.TextLength == 0)
            {
                var expression = CodeGenerator.CreateSnippetExpression("");
                CodeGenerator.InsertCodeEnd(document, expression);
                QCodeCodeCompilationUnit = this.ParseDocument(textEditorDocument);
            }

            return QCodeCodeCompilationUnit;
        }

        /// <summary>
        /// 根据文本编辑器信息将内容解析为QCode统一数据结构
        /// </summary>
        /// <param name="textEditorDocument">文本编辑器对象</param>
        /// <returns>QCodeCodeCompilationUnit</returns>
        protected QCodeCodeCompilationUnit ParseDocument(TextDocument textEditorDocument)
        {
            QCodeParser qCodeParser = new QCodeParser(textEditorDocument.Text);
            qCodeParser.Parse();
            return qCodeParser.CompileUnit as QCodeCodeCompilationUnit;
        }

        /// <summary>
        /// 读取文件并解析其内容
        /// </summary>
        /// <param name="filePath">QCode文件路径</param>
        /// <param name="qCodeParser">用于解析的QCode解析器</param>
        /// <returns>ParseInformation</returns>
        public ParseInformation GetParserInformation(String filePath, out QCodeParser qCodeParser )
        {
            // Public entry point used by the query methods above; unlike them it does not catch,
            // so a missing file or a read error reaches the caller.
            TextDocument textEditorDocument = this.GetTextEditorDocument(filePath);
            qCodeParser = new QCodeParser(textEditorDocument.Text);
            return qCodeParser.Parse();
        }

        protected void ComplexReplace(TextEditorDocument document, IEnumerable<IComplexReplaceItem> items)
        {
            // The items are copied into a list so they can be sorted; they are then run in the
            // order set by ComplexReplaceItemComparer, not in the order the Replace* methods added
            // them, and the view is refreshed once after all have run.
            List<IComplexReplaceItem> conplexList = new List<IComplexReplaceItem>();
            foreach (IComplexReplaceItem item in items)
            {
                conplexList.Add(item);
            }

            conplexList.Sort(new ComplexReplaceItemComparer());

            foreach (IComplexReplaceItem item in conplexList)
            {
                item.Excute(document);
            }

            document.UpdateView();
        }

        /// <summary>
        /// True when every line read is zero-length; a file holding only spaces counts as not
        /// empty, because " " is not an empty string. Any exception, a missing file included,
        /// returns false, so an unreadable file is treated as having content.
        /// </summary>
        protected bool IsEmptyFile(String filePath)
        {
            try
            {
                StreamReader sr = new StreamReader(filePath);
                bool isEmpty = true;
                while (!sr.EndOfStream)
                {
                    if (!String.IsNullOrEmpty(sr.ReadLine()))
                    {
                        isEmpty = false;
                        break;
                    }
                }
                sr.Close();
                return isEmpty;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected virtual void ReplaceOptionsSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems, String pwmString, ref List<String> sourceFile, String directoryPath = "", String projectDirectory = "")
        {
            // Queues the edits that set ICBody and PWM Current in the Option section: an existing
            // statement is replaced in place and a missing one is appended to the section. When
            // there is no Option section at all, a new one holding ICBody and then PWM Current is
            // inserted at the end of the document. The ICBody value comes from the chip id through
            // ChipUtils, and the PWM Current value is the pwmString argument unchanged.
            ChipUtils chipUtils = new ChipUtils();
            OtpId otpId = chipUtils.ConvertOtpId(projectConfig.OtpId);

            //替换编译选项语句中的IcBody
            String assignIcBody = chipUtils.GetAssignIcBody(otpId);

            //供Nx2b2c/Nx3乱序的电平比较器使用
            String assignCurrent = pwmString;

            //如果存在IcBody选项
            CodeSection optionSection;
            // FindSection fills optionSection even on this path, and every edit below refers to
            // the parsed statements, so the Option section's text must not change between parsing
            // and ComplexReplace.
            if (FindSection(qCodeInfo.QCodeCodeCompilationUnit, OptionSectionName, out optionSection))
            {
                CodeStatement icBodyStatement;
                if (FindStatementInSectionByName(optionSection, IcBodyName, out icBodyStatement))
                {
                    // The new statement keeps the same name, so the ReplaceCodeItem swaps the text
                    // where the old ICBody line stood rather than moving it.
                    CodeVariableAssignStatement optionStatment = CodeGenerator.CreateOption(IcBodyName, assignIcBody);
                    ReplaceCodeItem replaceItem = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, icBodyStatement, optionStatment);
                    replaceItems.Add(replaceItem);
                }
                else
                {
                    // Appending adds the option after the section's existing statements.
                    CodeVariableAssignStatement optionStatment = CodeGenerator.CreateOption(IcBodyName, assignIcBody);
                    CodeObject[] assignIcBodyStatements = { optionStatment };
                    AppendCodeItem appendItem = new AppendCodeItem(qCodeInfo.QCodeTextEditorDocument, optionSection, assignIcBodyStatements);
                    replaceItems.Add(appendItem);
                }

                CodeStatement assignCurrentStatement;

                if (FindStatementInSectionByName(optionSection, PwmCurrentName, out assignCurrentStatement))
                {
                    CodeVariableAssignStatement optionStatment = CodeGenerator.CreateOption(PwmCurrentName, assignCurrent);
                    ReplaceCodeItem replaceItem = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, assignCurrentStatement, optionStatment);
                    replaceItems.Add(replaceItem);
                }
                else
                {
                    CodeVariableAssignStatement optionStatment = CodeGenerator.CreateOption(PwmCurrentName, assignCurrent);
                    CodeObject[] assignCurrentStatements = { optionStatment };
                    AppendCodeItem appendItem = new AppendCodeItem(qCodeInfo.QCodeTextEditorDocument, optionSection, assignCurrentStatements);
                    replaceItems.Add(appendItem);
                }

                // v_out is only the out target of the Voice Output lookup; its value is not read.
                CodeStatement v_out;

                // NY5 PJ 系列 不支持 PWM OUT
                if (ChipUtils.IsNy5PjNotSupportDAC(projectConfig.OtpId))
                {
                    //  PWM OUT, 协议选择了DAC输出模式
                    if (String.Compare(projectConfig.ToolConfig.ProjectFilePath[NyChipFamily.Ny5A], "default", StringComparison.OrdinalIgnoreCase) == 0
                        && !FindStatementInSectionByName(optionSection, VoiceOutputName, out v_out))
                    {
                        // Voice Output = PWM is appended only when the chip check above holds, the
                        // Ny5A project path is "default" in any letter case, and no Voice Output
                        // statement exists yet; an existing Voice Output line is left as written.
                        CodeVariableAssignStatement optionStatment = CodeGenerator.CreateOption(VoiceOutputName, "PWM");
                        CodeObject[] pwmOutStatements = { optionStatment };
                        AppendCodeItem appendItem = new AppendCodeItem(qCodeInfo.QCodeTextEditorDocument, optionSection, pwmOutStatements);
                        replaceItems.Add(appendItem);
                        return;
                    }

                }
            }
            else
            {
                // The new section is filled with ICBody first and PWM Current second, and the
                // whole section is queued to be inserted at the end of the document.
                optionSection = CodeGenerator.CreateSection(OptionSectionName);
                CodeVariableAssignStatement assignIcBodyStatement = CodeGenerator.CreateOption(IcBodyName, assignIcBody);
                optionSection.Statements.Add(assignIcBodyStatement);
                CodeVariableAssignStatement assignCurrentStatement = CodeGenerator.CreateOption(PwmCurrentName, assignCurrent);
                optionSection.Statements.Add(assignCurrentStatement);
                InsertCodeEndItem insertItem = new InsertCodeEndItem(qCodeInfo.QCodeTextEditorDocument, optionSection);
                replaceItems.Add(insertItem);
            }
        }


        /// <summary>获取删除Package_Test选项的替换项, 老的源代码类型Package_Test段不要了</summary>
        public List<IComplexReplaceItem> GetRemovePackageTestOption(QCodeInfo qCodeInfo, CodeSection optionSection)
        {
            // Builds one RemoveCodeEndItem for each of Package_Test, Package_Test_Input and
            // Package_Test_Output found in the section, so the list has zero to three items.
            // Nothing is removed until the list is run by ComplexReplace; a null section gives an
            // empty list.
            CodeSection optionSectionTmp = optionSection;
            QCodeInfo qCodeInfoTmp = qCodeInfo;
            List<IComplexReplaceItem> replaceItems = new List<IComplexReplaceItem>();
            var packageTestOption = GetPackageTestOption(optionSectionTmp);
            foreach (CodeStatement item in packageTestOption)
            {
                RemoveCodeEndItem removeCodeEndItem = new RemoveCodeEndItem(qCodeInfoTmp.QCodeTextEditorDocument, item);
                replaceItems.Add(removeCodeEndItem);
            }
            return replaceItems;
        }


        protected List<CodeStatement> GetPackageTestOption(CodeSection optionSection)
        {
            // Each name is looked up separately, and for each the first assignment, IO state or
            // path statement matching it, ignoring case, is taken; the list keeps the order
            // Package_Test, then Input, then Output.
            List<CodeStatement> codeStatements = new List<CodeStatement>();

            CodeStatement packageTestVariableAssignStatement = null;
            FindStatementInSectionByName(optionSection, PackageTestName, out packageTestVariableAssignStatement);
            if (packageTestVariableAssignStatement != null)
            {
                codeStatements.Add(packageTestVariableAssignStatement);
            }

            CodeStatement packageTestInputVariableAssignStatement = null;
            FindStatementInSectionByName(optionSection, PackageTestInputName, out packageTestInputVariableAssignStatement);
            if (packageTestInputVariableAssignStatement != null)
            {
                codeStatements.Add(packageTestInputVariableAssignStatement);
            }

            CodeStatement packageTestOutputVariableAssignStatement = null;
            FindStatementInSectionByName(optionSection, PackageTestOutputName, out packageTestOutputVariableAssignStatement);
            if (packageTestOutputVariableAssignStatement != null)
            {
                codeStatements.Add(packageTestOutputVariableAssignStatement);
            }

            return codeStatements;
        }

        /// <summary>
        /// Export step for the common OTP bin: the Common_OTP_Ref_Bin value is cut down to its file
        /// name and the file is copied from projectDirectory into directoryPath. For a value
        /// "bins\common.bin" the statement becomes "common.bin", and projectDirectory\common.bin is
        /// copied to directoryPath\common.bin. Nothing happens when projectDirectory is null or
        /// empty or when the option is not an assignment.
        /// </summary>
        protected virtual void ReplaceCommonOtpRefBinStatement(QCodeInfo qCodeInfo, CodeSection optionSection, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems, ref List<String> sourceFile, String directoryPath, String projectDirectory)
        {
            if (String.IsNullOrEmpty(projectDirectory))
                return;

            CodeStatement existedVariableAssignStatement;
            FindStatementInSectionByName(optionSection, CommonOtpRefBinName, out existedVariableAssignStatement);
            if (!(existedVariableAssignStatement is CodeVariableAssignStatement))
            {
                return;
            }

            // Only the file name is kept, so the exported statement refers to a file beside the
            // exported QCode file rather than to its original folder.
            String outputFileName = Path.GetFileName(((CodeVariableAssignStatement)existedVariableAssignStatement).InitExpression.ToString());
            CodeVariableAssignStatement newCodeStatement = CodeGenerator.CreateOption(CommonOtpRefBinName, outputFileName);
            ReplaceCodeItem replaceItem = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, existedVariableAssignStatement, newCodeStatement);
            replaceItems.Add(replaceItem);


            //源文件复制
            String to = Path.Combine(directoryPath, outputFileName);
            String from = Path.Combine(projectDirectory, outputFileName);

            if (File.Exists(from))
            {
                ExportSourceFile(from, to);
            }
            // The destination is recorded even when the source file did not exist and nothing was
            // copied.
            sourceFile.Add(to);
        }

        /// <summary>
        /// Rebuilds the Voice File section from projectConfig.AudioFiles, one file assignment per
        /// audio file, each named V0, V1 and so on, with an encoding suffix as its single
        /// parameter. Each file's encoding is first forced into a value the chip family accepts,
        /// and that value is written back into the AudioFile. The new section replaces the existing
        /// one, or is inserted at the end of the document when the file has none; with no audio
        /// files it becomes an empty section.
        /// </summary>
        protected virtual void ReplaceAudioFilesSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems, NyChipFamily chipFamily)
        {
            // index starts at 1 while the identifier uses the loop counter from 0, so the first
            // file is named V0 and gets output path index 1.
            int index = 1;
            List<String> initValueParamName = new List<String>();

            //  音频文件列表段：
            CodeSection voiceFilesSection;
            FindSection(qCodeInfo.QCodeCodeCompilationUnit, VoiceFileSectionName, out voiceFilesSection);

            CodeSection newAudioIndexArraySection = CodeGenerator.CreateSection(VoiceFileSectionName); //  新建一个CodeSection用来存放新的数据

            for (int i = 0; i < projectConfig.AudioFiles.Count; i++)
            {
                initValueParamName.Clear();
                AudioFile audioFile = projectConfig.AudioFiles[i];
                String identifierName = String.Format("V{0}", i);
                String filePath = FileUtility.GetOutputAudioFilePath(index, audioFile.FilePath, Path.GetTempPath());
                VoiceEncodingFactor voiceEncodingFactor = audioFile.VoiceEncodingFactor;

                //    1.NY4UCore 不支持SR=14
                //    2.NY5 系列 没有8KHz采样率输入
                switch (chipFamily)
                {
                    // Ny5A and IxbeZo turn Velocity_ADPCM8 into Velocity5 and keep every other
                    // value.
                    case NyChipFamily.Ny5A:
                    case NyChipFamily.IxbeZo:
                        voiceEncodingFactor = voiceEncodingFactor == VoiceEncodingFactor.Velocity_ADPCM8 ? VoiceEncodingFactor.Velocity5 : voiceEncodingFactor;
                        break;
                    // Ny6A keeps Pcm, ADPCM5 and ADPCM4 and turns anything else into ADPCM5; for
                    // example Velocity3 becomes Velocity_ADPCM5 and is written as "/ADPCM5".
                    case NyChipFamily.Ny6A:
                        voiceEncodingFactor = (voiceEncodingFactor == VoiceEncodingFactor.Velocity_Pcm || voiceEncodingFactor == VoiceEncodingFactor.Velocity_ADPCM5 || voiceEncodingFactor == VoiceEncodingFactor.Velocity_ADPCM4) ? voiceEncodingFactor : VoiceEncodingFactor.Velocity_ADPCM5;
                        break;
                    // Ny7A keeps Pcm and ADPCM8 and turns anything else into ADPCM8. Families not
                    // listed keep their encoding.
                    case NyChipFamily.Ny7A:
                        voiceEncodingFactor = (voiceEncodingFactor != VoiceEncodingFactor.Velocity_Pcm && voiceEncodingFactor != VoiceEncodingFactor.Velocity_ADPCM8) ? VoiceEncodingFactor.Velocity_ADPCM8 : voiceEncodingFactor;
                        break;
                }

                // The coerced value is stored back on the AudioFile object held by projectConfig,
                // so later code that reads the config sees the changed encoding.
                audioFile.VoiceEncodingFactor = voiceEncodingFactor;

                // For Ny6 and Valratra some encodings give an empty factor string. That string is still
                // passed as a parameter; how an empty entry is rendered depends on
                // CreateFileAssignStatement.
                String encodingFactor = GetVoiceFileFactorString(audioFile.VoiceEncodingFactor, chipFamily);
                initValueParamName.Add(encodingFactor);

                // initValueParamName is cleared at the top of each pass and always holds exactly
                // one entry here: the suffix string.
                CodeStatement statement = CodeGenerator.CreateFileAssignStatement(identifierName, filePath, initValueParamName.ToArray());
                newAudioIndexArraySection.Statements.Add(statement);
                index++;
            }

            //如果存在该section
            if (voiceFilesSection != null)
            {
                //替换原有的section
                ReplaceCodeItem replaceItem = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, voiceFilesSection, newAudioIndexArraySection);
                // The whole section is replaced, so any hand-written statements in the old Voice
                // File section are not carried over.
                replaceItems.Add(replaceItem);
                return;
            }

            //  如果不存在该section, 则插入新的section
            InsertCodeEndItem insertItem = new InsertCodeEndItem(qCodeInfo.QCodeTextEditorDocument, newAudioIndexArraySection);
            // Reached only when the file has no Voice File section.
            replaceItems.Add(insertItem);
        }

        /// <summary>
        /// 替换用户中的语音文件对象
        /// </summary>
        /// <param name="qCodeInfo">QCode信息对象</param>
        /// <param name="projectConfig">数据对象</param>
        /// <param name="replaceItems">替换列表对象</param>
        protected virtual void ReplaceVoiceDatabaseSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems, ref List<String> sourceFile, String directoryPath, String projectDirectory)
        {
            // Export step for voice files: each expression statement in the Voice File section is
            // rewritten to its bare file name, and that file is copied from projectDirectory into
            // directoryPath. For "voices\a.wav" the new statement is "a.wav", copied from
            // projectDirectory\a.wav. Nothing happens when projectDirectory is null or empty or
            // the section is missing.
            if (String.IsNullOrEmpty(projectDirectory))
                return;

            List<string> files = new List<string>();
            //  音频文件列表段：            
            CodeSection voiceFilesSection;
            FindSection(qCodeInfo.QCodeCodeCompilationUnit, VoiceFileSectionName, out voiceFilesSection);
            if (voiceFilesSection == null) return;
            CodeSection newAudioIndexArraySection = CodeGenerator.CreateSection(VoiceFileSectionName); //  新建一个CodeSection用来存放新的数据

            foreach (var item in voiceFilesSection.Statements.OfType<CodeExpressionStatement>())
            {
                // Only the file name is kept, so references with the same name in different
                // folders both become the same entry and the same destination file.
                var fileName = Path.GetFileName(item.ToString());
                CodeStatement statement = new CodeExpressionStatement(new CodeFileNameExpression(CodeGenerator.CreateSnippetExpression(fileName)));
                newAudioIndexArraySection.Statements.Add(statement);

                //源文件复制
                String to = Path.Combine(directoryPath, fileName);
                String from = Path.Combine(projectDirectory, fileName);

                // A missing source is skipped without error, but its destination path is still
                // added to files.
                if (File.Exists(from))
                {
                    ExportSourceFile(from, to);
                }
                files.Add(to);
            }

            // The destinations are added to the caller's list even if the section is left
            // unchanged below.
            sourceFile.AddRange(files);

            // With no expression statements the original section is left untouched.
            if (newAudioIndexArraySection.Statements.Count == 0)
                return;

            //替换原有的section
            ReplaceCodeItem replaceItem = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, voiceFilesSection, newAudioIndexArraySection);
            replaceItems.Add(replaceItem);

        }

        /// <summary>
        /// 替换用户中的旋律文件对象
        /// </summary>
        /// <param name="qCodeInfo">QCode信息对象</param>
        /// <param name="projectConfig">数据对象</param>
        /// <param name="replaceItems">替换列表对象</param>
        protected virtual void ReplaceMelodyDatabaseSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems, ref List<String> sourceFile, String directoryPath, String projectDirectory)
        {
            // Same steps as ReplaceVoiceDatabaseSection, applied to the Melody Database section:
            // each entry is cut down to its file name, copied from projectDirectory to
            // directoryPath, and recorded in sourceFile.
            if (String.IsNullOrEmpty(projectDirectory))
                return;

            List<string> files = new List<string>();
            //  旋律文件列表段：            
            CodeSection toneSection;
            FindSection(qCodeInfo.QCodeCodeCompilationUnit, MelodyDatabaseSectionName, out toneSection);
            if (toneSection == null) return;
            CodeSection newAudioIndexArraySection = CodeGenerator.CreateSection(MelodyDatabaseSectionName); //  新建一个CodeSection用来存放新的数据

            foreach (var item in toneSection.Statements.OfType<CodeExpressionStatement>())
            {
                var fileName = Path.GetFileName(item.ToString());
                CodeStatement statement = new CodeExpressionStatement(new CodeFileNameExpression(CodeGenerator.CreateSnippetExpression(fileName)));
                newAudioIndexArraySection.Statements.Add(statement);

                //源文件复制
                String to = Path.Combine(directoryPath, fileName);
                String from = Path.Combine(projectDirectory, fileName);

                if (File.Exists(from))
                {
                    ExportSourceFile(from, to);
                }
                files.Add(to);
            }

            sourceFile.AddRange(files);

            if (newAudioIndexArraySection.Statements.Count == 0)
                return;

            //替换原有的section
            ReplaceCodeItem replaceItem = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, toneSection, newAudioIndexArraySection);
            replaceItems.Add(replaceItem);

        }

        /// <summary>
        /// 替换子程序段
        /// </summary>
        /// <param name="qCodeInfo">QCode信息对象</param>
        /// <param name="projectConfig">数据对象</param>
        /// <param name="replaceItems">替换列表对象</param>
        protected virtual void ReplaceSubroutineSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems)
        {
            // Makes sure the Subroutine section has an Initial path statement that sets X0 to 0
            // and X1 to the number of audio files, plus Vol for the chip families listed below. An
            // existing Initial has its matching assignments replaced and its missing ones added; a
            // Subroutine section without Initial gets a new Initial from GetInitialCodeStatements
            // appended; a file with no Subroutine section gets a new section holding Initial
            // inserted at the end of the document.
            AbstractQcOption qcOption = projectConfig.Option as AbstractQcOption;
            ChipFamily family = new ChipUtils().GetChipFamily(projectConfig.OtpId);

            CodeSection existedSection;
            if (FindSection(qCodeInfo.QCodeCodeCompilationUnit, SubroutineSectionName, out existedSection))
            {
                CodeStatement existedStatement;
                if (FindStatementInSectionByName(existedSection, InitialName, out existedStatement))
                {

                    List<CodeObject> statements = new List<CodeObject>();

                    CodeStatement statement0, statement1;
                    // If Initial is not a path statement, the cast gives null, no variable is
                    // found, and X0, X1 and Vol are all treated as missing.
                    if (FindVariablePrimitiveExpressionByName(existedStatement as CodePathStatement, X0Name, out statement0))
                    {
                        //  如果X0存在, 在替换X0
                        CodeStatement replaceStatement0 = CodeGenerator.CreateVariableAssignStatement(X0Name, new CodePrimitiveExpression(0));
                        ReplaceCodeItem replaceItem0 = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, statement0, replaceStatement0);
                        replaceItems.Add(replaceItem0);
                    }
                    else
                    {
                        //  如果X0不存在, 则Append X0
                        CodeStatement appendStatement0 = CodeGenerator.CreateVariableAssignStatement(X0Name, new CodePrimitiveExpression(0));
                        statements.Add(appendStatement0);

                    }

                    if (FindVariablePrimitiveExpressionByName(existedStatement as CodePathStatement, X1Name, out statement1))
                    {
                        //  如果X1存在, 在替换X1
                        int audiosize = projectConfig.AudioFiles.Count;
                        // With three audio files, X1 becomes 3.
                        CodeStatement replaceStatement1 = CodeGenerator.CreateVariableAssignStatement(X1Name, new CodePrimitiveExpression(audiosize));
                        ReplaceCodeItem replaceItem1 = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, statement1, replaceStatement1);
                        replaceItems.Add(replaceItem1);
                    }
                    else
                    {
                        //  如果X1不存在, 则Append X1
                        CodeStatement appendStatement1 = CodeGenerator.CreateVariableAssignStatement(X1Name, new CodePrimitiveExpression(projectConfig.AudioFiles.Count));
                        statements.Add(appendStatement1);
                    }

                    // This check uses the ChipFamily of the id, while GetInitialCodeStatements
                    // checks for substrings in the id name, so the two paths can disagree on
                    // whether Vol is written.
                    if (family == ChipFamily.Nx3 || family == ChipFamily.Ny5 || family == ChipFamily.IxbeZo || family == ChipFamily.Ny6 || family == ChipFamily.Valratra)
                    {
                        // 8 is used when no volume comes through the option, for example when it
                        // is not an AbstractQcOption. Vol is 2 × mainVolume − 1 with a floor of 2:
                        // 8 gives "15", 2 gives "3", and 1 gives 1, which is below 2, so "2".
                        int mainVolume = qcOption?.MainVolume ?? 8;

                        // 播放主音量
                        String normalVol = ((mainVolume * 2) - 1) < 2 ? "2" : Convert.ToString((mainVolume * 2) - 1);

                        CodeStatement volStatement;
                        if (FindVariablePrimitiveExpressionByName(existedStatement as CodePathStatement, VolName, out volStatement))
                        {
                            //  如果Vol存在, 在替换Vol
                            CodeStatement replaceStatement1 = CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(normalVol));
                            ReplaceCodeItem replaceItem1 = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, volStatement, replaceStatement1);
                            replaceItems.Add(replaceItem1);
                        }
                        else
                        {
                            //  如果Vol不存在, 则Append Vol
                            CodeStatement appendStatement1 = CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(normalVol));
                            statements.Add(appendStatement1);
                        }
                    }

                    // When nothing is missing, only the replacement items above were queued and no
                    // insertion is needed.
                    if (statements.Count == 0)
                        return;

                    // Ny4 只剩  X0, X1  变量 (因为 FIVE-STAGE 已经完全移除对音量的控制), 该分支判断失效
                    // Ny5A, Ny6Ab, Ny6C (因为 FIVE-STAGE 已经完全移除对音量的控制), 该分支判断失效
                    // Valratra X0 X1 vol (Vol 是主音量, 从AGCODE 获取)
                    if (statements.Count == 2 && projectConfig.OtpId.ToString().ToLower().Contains("ny4"))
                    {
                        // Two missing statements with an id name containing "ny4" are inserted
                        // after the Initial statement.
                        InsertCodeAfterItem insertItem = new InsertCodeAfterItem(qCodeInfo.QCodeTextEditorDocument, existedStatement, statements.ToArray());
                        replaceItems.Add(insertItem);
                    }

                    else if ((statements.Count == 3 && projectConfig.OtpId.ToString().ToLower().Contains("ny5")) || (statements.Count == 3 && projectConfig.OtpId.ToString().ToLower().Contains("ny6")) || (statements.Count == 3 && projectConfig.OtpId.ToString().ToLower().Contains("valratra")))
                    {
                        // Exactly three missing statements with an id name containing "ny5", "ny6"
                        // or "valratra" are also inserted after the Initial statement.
                        InsertCodeAfterItem insertItem = new InsertCodeAfterItem(qCodeInfo.QCodeTextEditorDocument, existedStatement, statements.ToArray());
                        replaceItems.Add(insertItem);
                    }
                    else
                    {
                        // Every other case adds the missing statements to Initial's own body. For
                        // example, on a Ny5 id an Initial holding only X0 has X1 and Vol missing,
                        // so the count is 2, which matches neither branch above, and they are
                        // appended into Initial.
                        AppendPathCodeItem appendItem = new AppendPathCodeItem(qCodeInfo.QCodeTextEditorDocument, existedStatement, statements.ToArray());
                        replaceItems.Add(appendItem);
                    }
                    return;
                }

                // The section exists but has no Initial, so a complete Initial is built from
                // GetInitialCodeStatements and appended to the end of the Subroutine section.
                CodeStatement initializationStatement = CodeGenerator.CreatePathStatement(InitialName, GetInitialCodeStatements(projectConfig).ToArray());
                CodeStatement[] initializationStatements = { initializationStatement };
                AppendCodeItem appendItem2 = new AppendCodeItem(qCodeInfo.QCodeTextEditorDocument, existedSection, initializationStatements);
                replaceItems.Add(appendItem2);
                return;
            }

            // No Subroutine section exists: one is created with the Initial path as its only
            // statement and queued to be inserted at the end of the document.
            existedSection = CodeGenerator.CreateSection(SubroutineSectionName);
            CodeStatement routePathStatement = new CodePathStatement(InitialName, GetInitialCodeStatements(projectConfig).ToArray());
            existedSection.Statements.Add(routePathStatement);
            InsertCodeEndItem insertItem2 = new InsertCodeEndItem(qCodeInfo.QCodeTextEditorDocument, existedSection);
            replaceItems.Add(insertItem2);
        }

        /// <summary>
        /// 替换路径段
        /// </summary>
        /// <param name="qCodeInfo">QCode信息对象</param>
        /// <param name="projectConfig">数据对象</param>
        /// <param name="replaceItems">替换列表对象</param>
        protected virtual void ReplacePathSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems)
        {
            // Makes sure the Path section's PowerOn path calls Initial as its first step. If
            // Initial is already anywhere in PowerOn, nothing is queued. Otherwise it is inserted
            // before PowerOn's first statement or added to an empty PowerOn. A missing PowerOn is
            // created holding just Initial and placed first in the Path section, and a missing
            // Path section is created with that PowerOn and inserted at the end of the document.
            CodeSection existedSection;
            if (FindSection(qCodeInfo.QCodeCodeCompilationUnit, PathSectionName, out existedSection))
            {
                CodeStatement powerOnStatement;
                if (FindStatementInSectionByName(existedSection, PowerOnName, out powerOnStatement))
                {
                    CodeExpressionStatement initialStatement;
                    // A match needs an expression statement whose snippet text equals "Initial"
                    // ignoring case; the cast gives null when PowerOn is not a path statement, and
                    // the lookup then reports no match.
                    if (FindCodeExpressionStatementByName(powerOnStatement as CodePathStatement, InitialName, out initialStatement))
                    {
                        return;
                    }

                    CodeObject[] appendStatements = { new CodeExpressionStatement(CodeGenerator.CreateSnippetExpression(InitialName)) };

                    // Inserting before the first existing statement puts Initial at the top of
                    // PowerOn's body instead of after the existing steps.
                    if (((CodePathStatement)powerOnStatement).Statements.Count != 0)
                    {
                        InsertCodeBeforeItem insertItem = new InsertCodeBeforeItem(qCodeInfo.QCodeTextEditorDocument, ((CodePathStatement)powerOnStatement).Statements[0], appendStatements);
                        replaceItems.Add(insertItem);
                    }
                    else
                    {
                        //如果Path段为空
                        CodeObject codeObject = powerOnStatement;

                        //PowerOn:后面是不是存在CodeSnippetStatement
                        IDocumentLine powerOnLine = qCodeInfo.QCodeTextEditorDocument.GetLine(codeObject.StartLocation.Line);
                        // The position of the first ':' on the PowerOn line is used to tell a bare
                        // "PowerOn:" apart from one followed by more text on the same line.
                        int index = powerOnLine.Text.IndexOf(":", StringComparison.Ordinal);

                        // For a line "PowerOn:" the trimmed length is 8, which is not greater than
                        // 7 + 1, so AppendCodeItem is used. For "PowerOn: x" the trimmed length is
                        // 10 and ':' sits at index 7, and 8 ≠ 10, so AppendPathCodeItem is used.
                        if (powerOnLine.Text.Trim().Length > PowerOnName.Length + 1 && index + 1 != powerOnLine.Text.Trim().Length)
                        {
                            //替换的时候并没有把PowerOn语句也替换掉, 但是要把PowerOn:语句后面的snippetStatement替换掉
                            AppendPathCodeItem appendItem = new AppendPathCodeItem(qCodeInfo.QCodeTextEditorDocument, powerOnStatement, appendStatements);
                            replaceItems.Add(appendItem);
                        }
                        else
                        {
                            AppendCodeItem appendItem = new AppendCodeItem(qCodeInfo.QCodeTextEditorDocument, powerOnStatement, appendStatements);
                            replaceItems.Add(appendItem);
                        }
                    }
                }
                else
                {
                    //  如果不存在新增
                    CodeStatementCollection statements = new CodeStatementCollection();
                    // PowerOn does not exist, so a new PowerOn path holding only the Initial call
                    // is built.
                    statements.Add(new CodeExpressionStatement(CodeGenerator.CreateSnippetExpression(InitialName)));
                    CodeStatement newPowerOnStatement = new CodePathStatement(PowerOnName, statements);
                    CodeStatement[] codeStatements = { newPowerOnStatement };
                    if (existedSection.Statements.Count != 0)
                    {
                        // Inserting before the section's first statement makes the new PowerOn the
                        // first entry of the Path section.
                        InsertCodeBeforeItem insertItem = new InsertCodeBeforeItem(qCodeInfo.QCodeTextEditorDocument, existedSection.Statements[0], codeStatements);
                        replaceItems.Add(insertItem);
                    }
                    else
                    {
                        // An empty Path section just receives the new PowerOn.
                        AppendCodeItem appendItem = new AppendCodeItem(qCodeInfo.QCodeTextEditorDocument, existedSection, codeStatements);
                        replaceItems.Add(appendItem);
                    }
                }

                return;
            }

            // No Path section: a new one holding PowerOn, which calls Initial, is queued for
            // insertion at the end of the document.
            existedSection = CodeGenerator.CreateSection(PathSectionName);
            CodeStatementCollection codeStatements0 = new CodeStatementCollection();
            codeStatements0.Add(new CodeExpressionStatement(CodeGenerator.CreateSnippetExpression(InitialName)));
            CodeStatement routeStatement = new CodePathStatement(PowerOnName, codeStatements0);
            existedSection.Statements.Add(routeStatement);
            InsertCodeEndItem insertItem2 = new InsertCodeEndItem(qCodeInfo.QCodeTextEditorDocument, existedSection);
            replaceItems.Add(insertItem2);
        }

        /// <summary>
        /// Rewrites the SPI file reference from the SPI project option. An SPI Flash section, when
        /// present, takes precedence and is replaced by a single file-name statement. Otherwise a
        /// Memory section is replaced by a single SPI0_FIle assignment. With neither section,
        /// nothing is queued. When IsSpiBuildBin is set, the project file's extension is swapped,
        /// so "name.ext" becomes "name.bin"; otherwise the project path is used as it is.
        /// </summary>
        protected virtual void ReplaceSpiFlashSection(QCodeInfo qCodeInfo, ProjectConfig projectConfig, List<IComplexReplaceItem> replaceItems, String projectDirectory)
        {
            ISpiProjectOption spiOption = projectConfig.Option as ISpiProjectOption;

            CodeSection spiFlashSection;
            if (qCodeInfo.QCodeCodeCompilationUnit.TryGetSection(SpiFlashSectionName, out spiFlashSection))
            {
                // The replacement section holds only the one SPI path, so any other entries in the
                // old SPI Flash section are dropped.
                CodeSection newSpiFlashSection = CodeGenerator.CreateSection(SpiFlashSectionName);

                String spiProjectFile = spiOption.SpiProjectPath;
                String spiBinName = System.IO.Path.ChangeExtension(spiProjectFile, ".bin");
                String spi_Path = spiOption.IsSpiBuildBin ? spiBinName : spiProjectFile;

                CodeStatement sstatement1 = new CodeExpressionStatement(new CodeFileNameExpression(CodeGenerator.CreateSnippetExpression(spi_Path)));
                newSpiFlashSection.Statements.Add(sstatement1);

                //替换原有的section
                ReplaceCodeItem replaceItem1 = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, spiFlashSection, newSpiFlashSection);
                replaceItems.Add(replaceItem1);
            }
            else if (qCodeInfo.QCodeCodeCompilationUnit.TryGetSection(MemorySectionName, out spiFlashSection))
            {
                // The whole Memory section is replaced, so statements in it other than SPI0_FIle
                // are not carried into the new section.
                CodeSection newSpiFlashSection = CodeGenerator.CreateSection(MemorySectionName);

                String spiProjectFile = spiOption.SpiProjectPath;
                String spiBinName = System.IO.Path.ChangeExtension(spiProjectFile, ".bin");
                String spi_Path = spiOption.IsSpiBuildBin ? spiBinName : spiProjectFile;

                CodeFileNameExpression fileNameEx = new CodeFileNameExpression(CodeGenerator.CreateSnippetExpression(spi_Path));
                CodeVariableAssignStatement assignStatement = new CodeVariableAssignStatement(Spi0FileName, fileNameEx);

                newSpiFlashSection.Statements.Add(assignStatement);

                //替换原有的section
                ReplaceCodeItem replaceItem1 = new ReplaceCodeItem(qCodeInfo.QCodeTextEditorDocument, spiFlashSection, newSpiFlashSection);
                replaceItems.Add(replaceItem1);
            }
        }

        /// <summary>
        /// Returns false with a null section when the unit is null. Otherwise it relies on the
        /// Sections indexer giving null for a missing name, and reports found only for a non-null
        /// section.
        /// </summary>
        protected bool FindSection(QCodeCodeCompilationUnit qCodeCodeCompilationUnit, String sectionName, out CodeSection existedSection)
        {
            existedSection = null;
            if (qCodeCodeCompilationUnit == null)
                return false;
            existedSection = qCodeCodeCompilationUnit.Sections[sectionName];
            return existedSection != null;
        }

        /// <summary>
        /// Searches the section's direct statements in order and returns the first assignment, IO
        /// state or path statement whose name equals name ignoring case. Statements of other kinds
        /// are compared using an empty name. A null section returns false with a null result.
        /// </summary>
        protected bool FindStatementInSectionByName(CodeSection section, String name, out CodeStatement outStatement)
        {
            outStatement = null;
            if (section == null)
                return false;
            foreach (CodeStatement codeStatement in section.Statements)
            {
                String byteCodeName = String.Empty;
                if (codeStatement is CodeVariableAssignStatement)
                {
                    byteCodeName = (codeStatement as CodeVariableAssignStatement).Name;
                }
                else if (codeStatement is CodeIOStateStatement)
                {
                    byteCodeName = (codeStatement as CodeIOStateStatement).Name;
                }
                else if (codeStatement is CodePathStatement)
                {
                    byteCodeName = (codeStatement as CodePathStatement).Name;
                }

                if (String.Compare(name, byteCodeName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    outStatement = codeStatement;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only direct assignment statements in the path's body are examined, and the first whose
        /// name matches ignoring case is returned; the kind of the assigned value is not checked. A
        /// null path statement returns false.
        /// </summary>
        protected bool FindVariablePrimitiveExpressionByName(CodePathStatement pathStatement, String name, out CodeStatement codeVariableAssignStatement)
        {
            codeVariableAssignStatement = null;
            if (pathStatement == null)
                return false;

            foreach (CodeStatement codeStatement in pathStatement.Statements)
            {
                if (codeStatement is CodeVariableAssignStatement)
                {
                    var assignStatement = codeStatement as CodeVariableAssignStatement;
                    String className = assignStatement.Name;
                    if (String.Compare(name, className, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        codeVariableAssignStatement = assignStatement;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches only expression statements whose expression is a snippet, comparing the snippet
        /// text with initialName ignoring case; file-name expressions and other statement kinds are
        /// skipped.
        /// </summary>
        protected bool FindCodeExpressionStatementByName(CodePathStatement codePathStatement, String initialName, out CodeExpressionStatement initialCodeStatement)
        {
            initialCodeStatement = null;
            if (codePathStatement == null)
                return false;

            foreach (CodeStatement statement in codePathStatement.Statements)
            {
                CodeExpressionStatement codeExpressionStatement = statement as CodeExpressionStatement;
                if (codeExpressionStatement?.Expression is CodeSnippetExpression)
                {
                    String codeName = ((CodeSnippetExpression)codeExpressionStatement.Expression).Value;
                    if (String.Compare(initialName, codeName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        initialCodeStatement = codeExpressionStatement;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The default Initial body: X0 = 0 and X1 = audio count. Vol is added when the id name
        /// contains "ny5", "ny6" or "valratra". This check is by substring, unlike the ChipFamily check
        /// in ReplaceSubroutineSection, so Nx3 ids get Vol there but not here.
        /// </summary>
        protected List<CodeStatement> GetInitialCodeStatements(ProjectConfig projectConfig)
        {
            ProjectConfig config = projectConfig;
            AbstractQcOption qcOption = config.Option as AbstractQcOption;
            ChipFamily chip = new ChipUtils().GetChipFamily(config.OtpId);

            List<CodeStatement> statements = new List<CodeStatement>() {
                    CodeGenerator.CreateVariableAssignStatement(X0Name, new CodePrimitiveExpression(0)),
                    CodeGenerator.CreateVariableAssignStatement(X1Name, new CodePrimitiveExpression(config.AudioFiles.Count))
                };

            // The id's enum name is lowercased before the substring test, so any name containing
            // "Ny5", "NY6" or "Valratra" gets a Vol line.
            if (projectConfig.OtpId.ToString().ToLower().Contains("ny5") || projectConfig.OtpId.ToString().ToLower().Contains("ny6") || projectConfig.OtpId.ToString().ToLower().Contains("valratra"))
            {
                // Same formula as in ReplaceSubroutineSection: mainVolume 5 gives "9", and a
                // missing option gives 8, so "15".
                int mainVolume = qcOption?.MainVolume ?? 8;

                String normalVol = ((mainVolume * 2) - 1) < 2 ? "2" : Convert.ToString((mainVolume * 2) - 1);
                statements.Add(CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(normalVol)));
            }

            return statements;
        }

        protected List<CodeStatement> GetNx1AInitialCodeStatements(QCodeInfo qCodeInfo, ProjectConfig projectConfig)
        {
            // Defaults to main volume 8 and PP_Gain 9 when the option is not an Nx1AProjectOption.
            // The result holds only Vol and PP_Gain, with no X0 or X1.
            Nx1AProjectOption nx1AOption = projectConfig.Option as Nx1AProjectOption;
            int mainVolume = nx1AOption?.MainVolume ?? 8;
            int ppGainVolume = nx1AOption?.PpGainValue ?? 9;

            return GetNx1InitialCodeStatements(mainVolume, ppGainVolume);
        }

        protected List<CodeStatement> GetNx1EFInitialCodeStatements(QCodeInfo qCodeInfo, ProjectConfig projectConfig)
        {
            // Only Vol is produced, defaulting to main volume 8 when the option is not an
            // Nx1EFProjectOption.
            Nx1EFProjectOption nx1EFOption = projectConfig.Option as Nx1EFProjectOption;
            int mainVolume = nx1EFOption?.MainVolume ?? 8;

            return GetOnlyMainVolumeInitialCodeStatements(mainVolume);
        }

        private List<CodeStatement> GetOnlyMainVolumeInitialCodeStatements(int mainVolume)
        {
            List<CodeStatement> statements = new List<CodeStatement>();

            // A main volume of 0 gives 2 × 0 − 1 = −1, which is below 2, so Vol is "2".
            String normalVol = ((mainVolume * 2) - 1) < 2 ? "2" : Convert.ToString((mainVolume * 2) - 1);
            statements.Add(CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(normalVol)));

            return statements;
        }

        private List<CodeStatement> GetNx1InitialCodeStatements(int mainVolume, int ppGainVolume)
        {
            List<CodeStatement> statements = new List<CodeStatement>();

            String normalVol = ((mainVolume * 2) - 1) < 2 ? "2" : Convert.ToString((mainVolume * 2) - 1);
            statements.Add(CodeGenerator.CreateVariableAssignStatement(VolName, new CodePrimitiveExpression(normalVol)));

            // PP_Gain is clamped to 1..16: 0 or less gives "1", 20 gives "16", and 9 is kept as
            // "9".
            String ppGain = ppGainVolume <= 0 ? "1" : (ppGainVolume > 16 ? "16" : Convert.ToString(ppGainVolume));
            statements.Add(CodeGenerator.CreateVariableAssignStatement(PpGainName, new CodePrimitiveExpression(ppGain)));

            return statements;
        }

        /// <summary>
        /// 提取公共OTP数据包Bin文件
        /// </summary>
        /// <param name="filepath">用于提取OTP数据包的QCode文件路径</param>
        /// <param name="projectDirectory">提取之后的工程文件保存目录</param>
        protected void ImportCommonOtpBin(String filepath, String projectDirectory, QCodeCodeCompilationUnit qCodeCodeCompilationUnit)
        {
            //解析Option段的内容
            CodeSection optionSection;
            // Import step for the common OTP bin: the Common_OTP_Ref_Bin value from the Option
            // section is resolved against the QCode file's folder and copied, through a temporary
            // file, into projectDirectory under its own file name. The method returns quietly when
            // the Option section is missing or empty, the option is not an assignment, its value
            // is empty, or the file does not exist.
            string optionSectionName = OptionSectionName;
            FindSection(qCodeCodeCompilationUnit, optionSectionName, out optionSection);
            if (optionSection == null || optionSection.Statements.Count <= 0)
                return;

            //提取Option段的源文件引用
            CodeStatement existedVariableAssignStatement = null;
            FindStatementInSectionByName(optionSection, CommonOtpRefBinName, out existedVariableAssignStatement);
            if (!(existedVariableAssignStatement is CodeVariableAssignStatement))
            {
                return;
            }

            String relativePath = ((CodeVariableAssignStatement)existedVariableAssignStatement).InitExpression.ToString();
            if (String.IsNullOrEmpty(relativePath))
            {
                return;
            }
            String srcFilePath = Path.IsPathRooted(relativePath) ? relativePath : Path.Combine(Path.GetDirectoryName(filepath), relativePath);
            if (!File.Exists(srcFilePath))
            {
                return;
            }

            //源文件宿主创建
            String tempFilePath = Path.GetTempFileName();
            // Path.GetTempFileName creates a new empty file with a unique name; the source is read
            // whole into memory and written into that file.
            byte[] buffer;
            // The source is opened for reading only; its existence was checked above.
            using (FileStream fs = new FileStream(srcFilePath, FileMode.Open, FileAccess.Read))
            {
                buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
            }
            // FileMode.Create truncates the temporary file before the buffer is written.
            using (FileStream fs = new FileStream(tempFilePath, FileMode.Create, FileAccess.ReadWrite))
            {
                fs.Write(buffer, 0, buffer.Length);
            }


            //工程文件保存目录创建
            if (!Directory.Exists(projectDirectory))
            {
                // The project directory is created only when it is missing, so existing files in
                // it stay.
                DirectoryUtils.CreateDirectory(projectDirectory);
            }

            //复制源文件到工程文件目录中
            String desFilePath = Path.Combine(projectDirectory, Path.GetFileName(srcFilePath));
            // Overwrite is true, so a file of the same name already in the project directory is
            // replaced; the temporary copy is then deleted.
            File.Copy(tempFilePath, desFilePath, true);
            FileUtility.DeleteFile(tempFilePath);
        }

        /// <summary>
        /// 提取QCode内的某个Section中包含的源文件引用文件
        /// </summary>
        /// <param name="filepath">用于提取Section段信息的QCode文件路径</param>
        /// <param name="sectionName">需要提取的Section的名称</param>
        /// <param name="projectDirectory">提取之后的工程文件保存目录</param>
        protected void ImportSectionSourceFile(String filepath, string sectionName, String projectDirectory, QCodeCodeCompilationUnit qCodeCodeCompilationUnit)
        {
            // Copies every file referenced by expression statements in the named section into
            // projectDirectory in two phases. First each existing source is copied to its own
            // temporary file. Then, if at least one was found, each is copied into
            // projectDirectory under its bare file name. Missing sources are skipped silently, and
            // with none found the directory is not even created.
            Dictionary<String, String> resourceListCorresMap = new Dictionary<String, String>();//原来文件绝对路径<->临时文件绝对路径

            //解析Section段内的所有语句
            CodeSection section;
            FindSection(qCodeCodeCompilationUnit, sectionName, out section);
            if (section == null) return;

            //提取解析的Section段语句的所有资源引用, 并复制到临时目录
            foreach (var item in section.Statements.OfType<CodeExpressionStatement>())
            {
                //源文件创建
                String sourceFilePath = Path.IsPathRooted(item.ToString()) ? item.ToString() : Path.Combine(Path.GetDirectoryName(filepath), item.ToString());
                // Relative references are resolved against the QCode file's folder, and the test
                // against the map uses the reference text, not the resolved path.
                if (File.Exists(sourceFilePath) && !resourceListCorresMap.ContainsKey(item.ToString()))
                {
                    String tempFilePath = Path.GetTempFileName();
                    byte[] buffer;
                    using (FileStream fs = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read))
                    {
                        buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                    }
                    using (FileStream fs = new FileStream(tempFilePath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        fs.Write(buffer, 0, buffer.Length);
                    }

                    // The key is the reference text as written. A reference listed again is
                    // skipped above, so only its first occurrence is copied.
                    resourceListCorresMap.Add(item.ToString(), tempFilePath);
                }
            }

            //如果资源引用列表为空, 不需要进行提取源文件的操作
            if (resourceListCorresMap.Count == 0)
                return;

            //工程文件保存目录创建
            if (!Directory.Exists(projectDirectory))
            {
                DirectoryUtils.CreateDirectory(projectDirectory);
            }

            //将复制到临时目录的文件移动到工程文件目录中
            foreach (var kv in resourceListCorresMap)
            {
                // Only the file name is kept, so two references with the same name in different
                // folders land on the same destination and one overwrites the other.
                String desFilePath = Path.Combine(projectDirectory, Path.GetFileName(kv.Key));
                File.Copy(kv.Value, desFilePath, true);
                // The temporary file is deleted only when the destination exists after the copy.
                if (File.Exists(desFilePath))
                {
                    File.Delete(kv.Value);
                }
            }
        }

        /// <summary>
        /// Same two-phase copy as ImportSectionSourceFile, fixed to the Melody Database section. It
        /// differs in two ways: when the section is missing or none of its files exist,
        /// DirectoryUtils.DeleteDirectory is called on projectDirectory; and when files are found,
        /// DirectoryUtils.CreateDirectory is called without first checking whether the directory
        /// exists.
        /// </summary>
        protected void ImportMelodyFile(String filepath, String projectDirectory, QCodeCodeCompilationUnit qCodeCodeCompilationUnit)
        {
            Dictionary<String, String> resourceListCorresMap = new Dictionary<String, String>();//原来文件绝对路径<->临时文件绝对路径

            //解析Section段内的所有语句
            CodeSection section;
            FindSection(qCodeCodeCompilationUnit, MelodyDatabaseSectionName, out section);
            if (section == null)
            {
                //提取文件删除
                if (Directory.Exists(projectDirectory))
                {
                    DirectoryUtils.DeleteDirectory(projectDirectory);
                }
                return;
            }

            //提取解析的Section段语句的所有资源引用, 并复制到临时目录
            foreach (var item in section.Statements.OfType<CodeExpressionStatement>())
            {
                //源文件创建
                String sourceFilePath = Path.IsPathRooted(item.ToString()) ? item.ToString() : Path.Combine(Path.GetDirectoryName(filepath), item.ToString());
                if (File.Exists(sourceFilePath) && !resourceListCorresMap.ContainsKey(item.ToString()))
                {
                    String tempFilePath = Path.GetTempFileName();
                    byte[] buffer;
                    using (FileStream fs = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read))
                    {
                        buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                    }
                    using (FileStream fs = new FileStream(tempFilePath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        fs.Write(buffer, 0, buffer.Length);
                    }

                    resourceListCorresMap.Add(item.ToString(), tempFilePath);
                }
            }

            //如果资源引用列表为空, 不需要进行提取源文件的操作
            if (resourceListCorresMap.Count == 0)
            {
                //提取文件删除
                if (Directory.Exists(projectDirectory))
                {
                    DirectoryUtils.DeleteDirectory(projectDirectory);
                }
                return;
            }

            //创建提取目录
            DirectoryUtils.CreateDirectory(projectDirectory);

            //将复制到临时目录的文件移动到工程文件目录中
            foreach (var kv in resourceListCorresMap)
            {
                String desFilePath = Path.Combine(projectDirectory, Path.GetFileName(kv.Key));
                File.Copy(kv.Value, desFilePath, true);
                if (File.Exists(desFilePath))
                {
                    File.Delete(kv.Value);
                }
            }
        }



        /// <summary>
        /// Copies one file for export. Overwriting without asking is allowed only when the
        /// destination folder is the system temp folder, compared ignoring case and trailing
        /// backslashes. Any other existing destination makes File.Copy throw, and any exception,
        /// not just an existing file, shows a Yes/No warning built from message 36 and the file
        /// name. Choosing Yes copies again with overwrite, outside the try, so a second failure
        /// reaches the caller.
        /// </summary>
        protected void ExportSourceFile(String srcFilePath, String desFilePath)
        {
            try
            {
                //当导出目录为电子协议生成目录时，如果两个字模号相同就会造成无法导出,需添加强制覆盖功能
                String dir = Path.GetDirectoryName(desFilePath);
                // Path.GetDirectoryName returns null for a root path, and that case counts as "not
                // the temp folder".
                bool isCoverFile = dir != null && dir.TrimEnd('\\').Equals(Path.GetTempPath().TrimEnd('\\'), StringComparison.OrdinalIgnoreCase); //  文件路径全部采用绝对路径进行导出
                File.Copy(srcFilePath, desFilePath, isCoverFile);
            }
            catch (Exception)
            {
                //兼容有ReadOnly属性的文件
                if (MessageBox.Show(String.Format(MessageDictionary.GetMessage(36), Path.GetFileName(desFilePath)), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    File.Copy(srcFilePath, desFilePath, true);
                }
            }
        }

        /// <summary>
        /// Picks the suffix table by chip family: Ny5A and IxbeZo share the velocity table, Ny6A
        /// and Ny7A each have their own, and any other family gets an empty suffix.
        /// </summary>
        protected String GetVoiceFileFactorString(VoiceEncodingFactor factor, NyChipFamily chip)
        {
            switch (chip)
            {
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                    return DefaultFactorString(factor);

                case NyChipFamily.Ny6A:
                    return GetVoiceFileNy6FactorString(factor);
                case NyChipFamily.Ny7A:
                    return GetVoiceFileNy7FactorString(factor);
                default:
                    return String.Empty;
            }
        }

        private String DefaultFactorString(VoiceEncodingFactor factor)
        {
            // Velocity1 to Velocity12 map to "/1" through "/12" and Pcm to "/PCM". Any other value
            // falls back to "/5", so ADPCM8 gives "/5" here as well as through the coercion in
            // ReplaceAudioFilesSection.
            switch (factor)
            {
                case VoiceEncodingFactor.Velocity1:
                    return "/1";
                case VoiceEncodingFactor.Velocity2:
                    return "/2";
                case VoiceEncodingFactor.Velocity3:
                    return "/3";
                case VoiceEncodingFactor.Velocity4:
                    return "/4";
                case VoiceEncodingFactor.Velocity5:
                    return "/5";
                case VoiceEncodingFactor.Velocity6:
                    return "/6";
                case VoiceEncodingFactor.Velocity7:
                    return "/7";
                case VoiceEncodingFactor.Velocity8:
                    return "/8";
                case VoiceEncodingFactor.Velocity9:
                    return "/9";
                case VoiceEncodingFactor.Velocity10:
                    return "/10";
                case VoiceEncodingFactor.Velocity11:
                    return "/11";
                case VoiceEncodingFactor.Velocity12:
                    return "/12";
                case VoiceEncodingFactor.Velocity_Pcm:
                    return "/PCM";
                default:
                    return "/5";
            }
        }

        private String GetVoiceFileNy6FactorString(VoiceEncodingFactor factor)
        {
            // Only Pcm, ADPCM5 and ADPCM4 have a suffix; any other value gives an empty string.
            switch (factor)
            {
                case VoiceEncodingFactor.Velocity_Pcm:
                    return "/PCM";
                case VoiceEncodingFactor.Velocity_ADPCM5:
                    return "/ADPCM5";
                case VoiceEncodingFactor.Velocity_ADPCM4:
                    return "/ADPCM4";
                default:
                    return String.Empty;
            }
        }

        private String GetVoiceFileNy7FactorString(VoiceEncodingFactor factor)
        {
            // Velocity_Pcm is the only value that yields a suffix in this table.
            switch (factor)
            {
                case VoiceEncodingFactor.Velocity_Pcm:
                    return "/PCM";
                // ADPCM8 has no suffix on Valratra, the same as the default case.
                case VoiceEncodingFactor.Velocity_ADPCM8:
                    return String.Empty;
                default:
                    return String.Empty;
            }
        }

        protected bool IsNy5A(MaskRomId id)
        {
            // The id name is lowercased and must contain "ny5" together with one of "ny5p",
            // "ny5a", "ny5b" or "ny5c". A name that contains "ny5" followed by any other letter
            // returns false, and so does a name without "ny5".
            if (!id.ToString().ToLower().Contains("ny5"))
            {
                return false;
            }

            if (id.ToString().ToLower().Contains("ny5p"))
            {
                return true;
            }

            if (id.ToString().ToLower().Contains("ny5a"))
            {
                return true;
            }

            if (id.ToString().ToLower().Contains("ny5b"))
            {
                return true;
            }

            if (id.ToString().ToLower().Contains("ny5c"))
            {
                return true;
            }

            return false;
        }
    }

}
