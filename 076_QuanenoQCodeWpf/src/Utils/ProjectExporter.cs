/*
 * Exports a project to a target file. Export stores the target's folder and the supplied content
 * text as shared state, lets a chip-specific subclass bring the referenced resource files into
 * that folder and rewrite their paths inside the content, then writes the content as UTF-8.
 * Subclasses find sections and statements through RefactoringService and call RefactorIncludeFiles
 * for lists of files, or RefactorIncludeFile for one file with a callback (CopyFile, ExportSPIPRJ
 * or ExportUDR) that places the file. Path rewriting is plain text replacement on Content.
 * WorkingDirectory and Content must therefore be set by Export before ExportQC runs.
 */
using Quaneno.QCode.Refactor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Command;
using Quaneno.QCode.Wpf.Command.LED.Codegen;
using Quaneno.QCode.Wpf.Command.Memory.CodeGenerator;
using Quaneno.QCode.Wpf.Command.VR;
using Quaneno.QCode.Wpf.Service;
using Quaneno.Bin.UpdateableResource.Data.Export;

namespace Quaneno.QCode.Wpf.Utils
{
    /// <summary>
    /// Subclasses supply only ExportQC; Export is the one entry point and fixes the order of the
    /// steps.
    /// </summary>
    public abstract class ProjectExporter : IProjectExporter
    {
        /// <summary>
        /// Runs after WorkingDirectory and Content are set, and changes Content in place through
        /// the Refactor helpers.
        /// </summary>
        protected abstract void ExportQC(IProject projec);

        public void Export(IProject project, string content, string target)
        {
            // Example: target C:\out\main.txt gives WorkingDirectory C:\out, so copied resources
            // land beside the exported file and can be named by a relative path.
            WorkingDirectory = Path.GetDirectoryName(target);
            Content = content;
            ExportQC(project);
            // The file holds whatever ExportQC left in Content; an exception from ExportQC stops
            // the export before anything is written.
            File.WriteAllText(target, Content, Encoding.UTF8);
        }

        /// <summary>
        /// Per-export state: each call to Export overwrites it, so one instance handles one export
        /// at a time.
        /// </summary>
        public string WorkingDirectory { get; private set; }

        /// <summary>
        /// Starts as the text passed to Export and collects every path rewrite made during
        /// ExportQC.
        /// </summary>
        public string Content { get; private set; }

        /// <summary>
        /// For each listed file that exists, finds the statement in the named section whose name is
        /// the file's Label, copies the file into WorkingDirectory and swaps the old file name in
        /// Content for the bare file name. An empty list or a missing section does nothing.
        /// </summary>
        protected void RefactorIncludeFiles(string name, IList<IQCodeFile> files)
        {
            CodeSection section;
            if (files.Count > 0 && RefactoringService.FindSection(name, out section))
            {
                foreach (IQCodeFile file in files)
                {
                    if (File.Exists(file.FullPath))
                    {
                        CodeStatement codeStatement;
                        // The found flag is ignored; a statement that is not a variable assignment
                        // fails the cast below and the file is skipped.
                        RefactoringService.FindStatmentInSectionByName(section, file.Label, out codeStatement);
                        CodeVariableAssignStatement assignStatement = codeStatement as CodeVariableAssignStatement;
                        // CopyFile comes last in the condition, so a file is copied only when its
                        // statement holds a file-name expression, and its name is rewritten only
                        // when the copy succeeded.
                        if (assignStatement != null && assignStatement.InitExpression is CodeFileNameExpression fileNameExpression && CopyFile(file.FullPath, WorkingDirectory))
                        {
                            string oldFileName = fileNameExpression.FileName.ToString();
                            string fileName = Path.GetFileName(file.FullPath);
                            // The comparison ignores case, so names that differ only in letter
                            // case are left as written.
                            if (!string.Equals(oldFileName, fileName, StringComparison.OrdinalIgnoreCase))
                            {
                                // Replace acts on the whole Content, so every occurrence of the
                                // old text anywhere in it changes, not only the one in this
                                // statement.
                                Content = Content.Replace(oldFileName, fileName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places one file with callBack(file, targetFolder) and, when that returns true, rewrites
        /// the path the statement holds to a path relative to the exported file. Assignments with a
        /// file-name or snippet initializer and expression statements holding a file name are
        /// handled; any other statement, or a missing file, changes nothing.
        /// </summary>
        protected void RefactorIncludeFile(CodeStatement statement, string file, string folder, Func<string, string, bool> callBack)
        {
            if (!File.Exists(file))
            {
                return;
            }
            // With an empty folder, Path.Combine returns WorkingDirectory itself, so the file goes
            // beside the exported file.
            string targetFolder = Path.Combine(WorkingDirectory, folder);
            if (statement is CodeVariableAssignStatement)
            {
                if (((CodeVariableAssignStatement)statement).InitExpression is CodeFileNameExpression fileNameExpression && callBack.Invoke(file, targetFolder))
                {
                    string oldPath = fileNameExpression.FileName.ToString();
                    // Example: folder "SPI0" and file C:\data\x.bin give "SPI0\x.bin"; an empty
                    // folder gives just "x.bin".
                    string newPath = string.IsNullOrWhiteSpace(folder) ? Path.GetFileName(file) : (folder + "\\" + Path.GetFileName(file));
                    if (!string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase))
                    {
                        Content = Content.Replace(oldPath, newPath);
                    }
                }

                // A snippet initializer holds the path as raw text, so its trimmed value is what
                // gets replaced.
                if (((CodeVariableAssignStatement)statement).InitExpression is CodeSnippetExpression snippetExpression && callBack.Invoke(file, targetFolder))
                {
                    string oldPath = snippetExpression.Value.Trim();
                    string newPath = string.IsNullOrWhiteSpace(folder) ? Path.GetFileName(file) : (folder + "\\" + Path.GetFileName(file));
                    if (!string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase))
                    {
                        Content = Content.Replace(oldPath, newPath);
                    }
                }
            }
            else if (statement is CodeExpressionStatement && ((CodeExpressionStatement)statement).Expression is CodeFileNameExpression expressionFileName && callBack.Invoke(file, targetFolder))
            {
                string oldPath = expressionFileName.FileName.ToString();
                string newPath = string.IsNullOrWhiteSpace(folder) ? Path.GetFileName(file) : (folder + "\\" + Path.GetFileName(file));
                if (!string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase))
                {
                    Content = Content.Replace(oldPath, newPath);
                }
            }
        }

        /// <summary>
        /// Callback that hands the project file at path to FileService.DomainAPI for export into
        /// dir, creating dir first. It returns false when path does not exist or dir cannot be
        /// created.
        /// </summary>
        protected bool ExportSPIPRJ(string path, string dir)
        {
            if (File.Exists(path))
            {
                try
                {
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                catch
                {
                    return false;
                }
                // With no DomainAPI the result is false, so the caller leaves the path in Content
                // unchanged.
                return FileService.DomainAPI?.ExportProject(path, dir) ?? false;
            }
            return false;
        }
      
        /// <summary>
        /// Callback that copies source into dir under the same file name, overwriting an existing
        /// copy and creating dir when needed. Any exception gives false, which callers take as a
        /// reason to leave the path unchanged.
        /// </summary>
        protected bool CopyFile(string source,string dir)
        {
            if (File.Exists(source))
            {
                try
                {
                    string target = Path.Combine(dir, Path.GetFileName(source));

                    if(!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);

                    File.Copy(source, target,true);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }
    }


    /// <summary>
    /// Rewrites only the voice and action file lists.
    /// </summary>
    class NY4ProjectExporter : ProjectExporter
    {

        protected override void ExportQC(IProject project)
        {
           RefactorIncludeFiles(Command.absVoiceFileCommand.SectionName, project.VoiceFiles.Files);
           RefactorIncludeFiles(Command.ActionFileCommand.SectionName, project.ActionFiles);
        }
    }

    /// <summary>
    /// Adds the melody database, copied to the root of the working folder.
    /// </summary>
    class NY5ProjectExporter : ProjectExporter
    {
        protected override void ExportQC(IProject project)
        {
            RefactorIncludeFiles(Command.absVoiceFileCommand.SectionName, project.VoiceFiles.Files);
            RefactorIncludeFiles(Command.ActionFileCommand.SectionName, project.ActionFiles);
            CodeSection section;
            if (RefactoringService.FindSection(NY5MelodyDatabaseCommand.SectionName, out section))
            {
                foreach (CodeStatement statement in section.Statements)
                {
                    if (statement is CodeExpressionStatement)
                    {
                        // Every expression statement in the section is taken as a reference to the
                        // project's single melody database file.
                        RefactorIncludeFile(statement, project.MelodyDatabase, string.Empty,CopyFile);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the SPI flash project and the melody database, both placed at the root of the working
    /// folder.
    /// </summary>
    class NY6ProjectExporter : ProjectExporter
    {
        protected override void ExportQC(IProject project)
        {
            RefactorIncludeFiles(Command.absVoiceFileCommand.SectionName, project.VoiceFiles.Files);
            RefactorIncludeFiles(Command.ActionFileCommand.SectionName, project.ActionFiles);


            CodeSection section;
            if (RefactoringService.FindSection(NY6SpiFileCommand.SectionName, out section))
            {
                foreach (CodeStatement statement in section.Statements)
                {
                    if (statement is CodeExpressionStatement)
                    {
                        // An empty folder means ExportSPIPRJ receives WorkingDirectory itself as
                        // the export destination.
                        RefactorIncludeFile(statement, project.Memory.SPI_Flash_0.FilePath, string.Empty, ExportSPIPRJ);
                    }
                }
            }

            if (RefactoringService.FindSection(NY6MelodyDatabaseCommand.SectionName, out section))
            {
                foreach (CodeStatement statement in section.Statements)
                {
                   if(statement is CodeExpressionStatement)
                   {
                        RefactorIncludeFile(statement,project.MelodyDatabase,string.Empty, CopyFile);
                   }
                }
            }
        }
    }

    class NY7ProjectExporter : ProjectExporter
    {
        protected override void ExportQC(IProject project)
        {
            RefactorIncludeFiles(Command.absVoiceFileCommand.SectionName, project.VoiceFiles.Files);
            RefactorIncludeFiles(Command.ActionFileCommand.SectionName, project.ActionFiles);

            CodeSection section;
            if (RefactoringService.FindSection(NY7MelodyDatabaseCommand.SectionName, out section))
            {
                foreach (CodeStatement statement in section.Statements)
                {
                    if (statement is CodeExpressionStatement)
                    {
                        RefactorIncludeFile(statement, project.MelodyDatabase, string.Empty, CopyFile);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles no voice files; the touch key file is copied to the root of the working folder.
    /// </summary>
    class NY9TProjectExporter : ProjectExporter
    {
        protected override void ExportQC(IProject project)
        {
            RefactorIncludeFiles(Command.ActionFileCommand.SectionName, project.ActionFiles);

            CodeSection section;
            if (RefactoringService.FindSection(TouchKeyFileCommand.SectionName, out section))
            {
                foreach (CodeStatement stat in section.Statements)
                {
                    if (stat is CodeExpressionStatement)
                    {
                        RefactorIncludeFile(stat, project.TouchKeyFile, string.Empty, CopyFile);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Covers the widest set: voice, action and LED strip lists, melody database, memory images,
    /// SPI flash projects, VR file, option files and the debug file.
    /// </summary>
    public class NX1ProjectExporter : ProjectExporter
    {
      
        protected override void ExportQC(IProject project)
        {
           
            RefactorIncludeFiles(Command.absVoiceFileCommand.SectionName, project.VoiceFiles.Files);
            RefactorIncludeFiles(Command.ActionFileCommand.SectionName, project.ActionFiles);
            RefactorIncludeFiles(LEDStripCodegen.SectionName, project.LEDStrip.Files);


            CodeSection section;
            if (RefactoringService.FindSection(NX1MelodyDatabaseCommand.SectionName, out section))
            {
                foreach (CodeStatement statement in section.Statements)
                {
                    if(statement is CodeExpressionStatement)
                    {
                        RefactorIncludeFile(statement, project.MelodyDatabase,string.Empty, CopyFile);
                    }
                }
            }
          
            // Each memory statement is matched by its token name and placed in its own subfolder;
            // example: an SPI0 file C:\p\a.bin becomes "SPI0\a.bin" in Content.
            if (RefactoringService.FindSection(MemoryCodegen.SectionName, out section))
            {
                CodeStatement statement;
                if (RefactoringService.FindStatmentInSectionByName(section, Tokens_Memory.SPI0_File, out statement))
                {
                    RefactorIncludeFile(statement, project.Memory.SPI0.FilePath, "SPI0", ExportSPIPRJ);
                }
                if (RefactoringService.FindStatmentInSectionByName(section, Tokens_Memory.SPI1_File, out statement))
                {
                    RefactorIncludeFile(statement, project.Memory.SPI1.FilePath, "SPI1", ExportSPIPRJ);
                }
                if (RefactoringService.FindStatmentInSectionByName(section, Tokens_Memory.UDR_File, out statement))
                {
                    RefactorIncludeFile(statement, project.Memory.UDR.FilePath, "UDR", ExportUDR);
                }
            }


            // Every expression statement here is treated as a reference to flash 0; statements
            // found by the SPI0 and SPI1 token names then go to flash 0 and flash 1, under
            // FlashSPI0 and FlashSPI1.
            if (RefactoringService.FindSection("SPI Flash", out section))
            {
                foreach (CodeStatement statement in section.Statements)
                {
                    if (statement is CodeExpressionStatement)
                    {
                        RefactorIncludeFile(statement,project.Memory.SPI_Flash_0.FilePath, "FlashSPI0",ExportSPIPRJ);
                    }
                }

                CodeStatement stat;
                if (RefactoringService.FindStatmentInSectionByName(section, Tokens_Memory.SPI0_File, out stat))
                {
                    RefactorIncludeFile(stat,project.Memory.SPI_Flash_0.FilePath, "FlashSPI0", ExportSPIPRJ);
                }

                if (RefactoringService.FindStatmentInSectionByName(section, Tokens_Memory.SPI1_File, out stat))
                {
                    RefactorIncludeFile(stat, project.Memory.SPI_Flash_1.FilePath, "FlashSPI1", ExportSPIPRJ);
                }
            }

            if (RefactoringService.FindSection(VRCodeGenerator.SectionName, out section))
            {
                CodeStatement statement;
                if (RefactoringService.FindStatmentInSectionByName(section, "VrFile", out statement))
                {
                     RefactorIncludeFile(statement, project.VR.File,string.Empty, CopyFile);
                }
            }

            // The audio filter and the common ROM reference binary are copied to the root of the
            // working folder.
            if(RefactoringService.FindSection("Option",out section))
            {
                CodeStatement statement;
                if (RefactoringService.FindStatmentInSectionByName(section, Tokens_CustomFilter.Audio_Filter, out statement))
                {
                    RefactorIncludeFile(statement, project.Options.AudioFilter, string.Empty, CopyFile);
                }

                if (RefactoringService.FindStatmentInSectionByName(section, "Common_ROM_Ref_Bin", out statement))
                {
                    RefactorIncludeFile(statement, project.Options.COC.FileName, string.Empty, CopyFile);
                }
                
            }

            // The debug file found from the project's file name is copied when it exists; nothing
            // in Content refers to it, so no text is rewritten.
            string string_DBG = DBGFileUtility.GetPath(project.FileName);
            if (File.Exists(string_DBG))
            {
                CopyFile(string_DBG, WorkingDirectory);
            }

          
        }

        /// <summary>
        /// Callback for UDR projects. When the source folder already is dir, it returns true
        /// without exporting; otherwise it deletes dir with all its contents, recreates it and
        /// exports the project into it with an empty progress handler.
        /// </summary>
        private bool ExportUDR(string path, string dir)
        {
            // The comparison ignores case; example: C:\out\UDR\r.prj with dir C:\out\UDR matches,
            // so the source is not deleted along with the folder and the path is still rewritten.
            if (string.Compare(Path.GetDirectoryName(path), dir,true) == 0)
            {
                return true;
            }

            if(Directory.Exists(dir))            
                Directory.Delete(dir, true);

            Directory.CreateDirectory(dir);

            return new Quaneno.Bin.UpdateableResource.File.Project.ProjectFile().Export(e =>
             {
                     
             }, new ExportProjectInfo
            {
                ProjectPath = path,
                DestinationFolder = dir

            });
        }
   
    }
}
