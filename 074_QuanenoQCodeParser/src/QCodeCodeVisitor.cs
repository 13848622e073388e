using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors;

namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// Walks a parsed compilation unit and fills a ParseInformation. The [Option] section comes
    /// first, since its ICBody picks the chip and so the visitor map of the chip's template; the
    /// other sections are then visited in the order of that map.
    /// </summary>
    public class QCodeCodeVisitor : IQCodeCodeVisitor
    {
        private static readonly VisitorService visitorService = new VisitorService();

        /// <summary>
        /// Initialize a new instance of <see cref="QCodeCodeVisitor"/>.
        /// </summary>
        /// <param name="workingDirectory">Folder that relative file names in the script start from.</param>
        public QCodeCodeVisitor(string workingDirectory)
        {
            WorkingDirectory = workingDirectory ?? string.Empty;
        }

        /// <summary>
        /// Get the unit being visited.
        /// </summary>
        public QCodeCodeCompilationUnit Cu { get; private set; }

        /// <summary>
        /// Get the information the sections give.
        /// </summary>
        public ParseInformation ParseInfo { get; } = new ParseInformation();

        /// <summary>
        /// Get the folder that relative file names start from.
        /// </summary>
        public string WorkingDirectory { get; }

        /// <summary>
        /// Get the names declared so far. Names are compared ignoring case, as the script does.
        /// </summary>
        public Dictionary<string, Symbol> SymbolTable { get; } = new Dictionary<string, Symbol>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Get the pins of the current chip.
        /// </summary>
        public IoPinManager IoPinManager
        {
            get { return ParseInfo.IoPinManager; }
        }

        /// <summary>
        /// Get the errors of the whole visit.
        /// </summary>
        public ErrorHandler Errhdr { get; } = new ErrorHandler();

        public void Error(int code, CodeLocation startLocation, CodeLocation endLocation, params object[] quotes)
        {
            Errhdr.AddError(code, startLocation, endLocation, quotes);
        }

        public void Error(int code, CodeObject obj, params object[] quotes)
        {
            Errhdr.AddError(code, obj.StartLocation, obj.EndLocation, quotes);
        }

        /// <summary>
        /// Reports free text, such as the message of an exception a check ran into.
        /// </summary>
        public void ERROR(string message, CodeObject obj)
        {
            Errhdr.AddError(message, obj);
        }

        public void ERROR_INVALID_VALUE(CodeObject obj, params object[] quotes)
        {
            Error(ErrorCode._103, obj, quotes);
        }

        /// <summary>
        /// Visits every section of the unit; returns the ParseInformation.
        /// </summary>
        public object VisitCompilationUnit(QCodeCodeCompilationUnit cu)
        {
            Cu = cu;

            CodeSection option = null;
            foreach (CodeSection section in cu.Sections)
            {
                if (section != null && Regex.IsMatch(section.Name ?? string.Empty, "^Option$", RegexOptions.IgnoreCase))
                {
                    option = section;
                    break;
                }
            }
            if (option == null)
            {
                Error(ErrorCode._200, new CodeLocation(1, 1), new CodeLocation(1, 1));
                Errhdr.Sort();
                return ParseInfo;
            }

            if (!OptionAndIOPinSectionsVisitor.VisitEssentialOptions(option, this, Errhdr) || ParseInfo.CurrentChip == null)
            {
                Errhdr.Sort();
                return ParseInfo;
            }

            var visitors = visitorService.GetVisitors(ParseInfo.CurrentChip.Template.Parser, this);
            var visited = new HashSet<CodeSection>();
            foreach (var pair in visitors)
            {
                foreach (CodeSection section in cu.Sections)
                {
                    if (section == null || visited.Contains(section)
                        || !Regex.IsMatch(section.Name ?? string.Empty, "^" + pair.Key + "$", RegexOptions.IgnoreCase))
                    {
                        continue;
                    }
                    visited.Add(section);
                    if (pair.Value == null)
                    {
                        continue;
                    }
                    var result = pair.Value.Visit(section);
                    if (result?.Errors != null)
                    {
                        Errhdr.Errors.AddRange(result.Errors);
                    }
                }
            }
            foreach (CodeSection section in cu.Sections)
            {
                if (section != null && !visited.Contains(section))
                {
                    Error(100, section);
                }
            }
            Errhdr.Sort();
            return ParseInfo;
        }
    }
}
