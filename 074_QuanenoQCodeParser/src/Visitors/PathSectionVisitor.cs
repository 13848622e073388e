/*
 * Collects path definitions from a Path, Background1–3 or Interrupt section into the matching
 * ParseInfo collection. Each path name is registered as a symbol of that section's type. For the
 * Path section, it then checks that a PowerOn path exists.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using System;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class PathSectionVisitor : SectionVisitor
    {
        public PathSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            PathCollection PathesCollection;
            SymbolType type;
            // Section names are compared case-insensitively. Any other section name throws
            // NotImplementedException.
            if (Regex.IsMatch(section.Name, "^Path$", RegexOptions.IgnoreCase))
            {
                PathesCollection = ParseInfo.Pathes;
                type = SymbolType.Path;
            }
            else if (Regex.IsMatch(section.Name, "^Background1$", RegexOptions.IgnoreCase))
            {
                PathesCollection = ParseInfo.Background1s;
                type = SymbolType.BackGround1;
            }
            else if (Regex.IsMatch(section.Name, "^Background2$", RegexOptions.IgnoreCase))
            {
                PathesCollection = ParseInfo.Background2s;
                type = SymbolType.BackGround2;
            }
            else if (Regex.IsMatch(section.Name, "^Background3$", RegexOptions.IgnoreCase))
            {
                PathesCollection = ParseInfo.Background3s;
                type = SymbolType.BackGround3;
            }
            else if (Regex.IsMatch(section.Name, "^Interrupt$", RegexOptions.IgnoreCase))
            {
                PathesCollection = ParseInfo.Interrupt;
                type = SymbolType.Interrupt;
            }
            else
            {
                throw new NotImplementedException();
            }
            // Only path statements are read. Other statements in these sections are passed over
            // without an error.
            foreach (CodeStatement item in section.Statements)
            {
                if (item is CodePathStatement)
                {
                    string pathName = (item as CodePathStatement).Name.Trim();
                    IPath path = new DefaultPath(pathName);
                    // A name that is already a symbol gives error 104, and that path's body is
                    // neither stored nor added.
                    if (!CheckSymbolAndAddToTable(pathName, type))
                    {
                        Error(ErrorCode._104, item, pathName);
                    }
                    else
                    {
                        foreach (CodeStatement stmt in (item as CodePathStatement).Statements)
                        {
                            // Null entries in a path body are skipped, so only real statements
                            // become path items.
                            if (stmt == null)
                                continue;
                            path.AddItem(new PathCodeItem(stmt));
                        }
                        PathesCollection.Add(path);
                    }
                }
            }
            // A Path section (name compared ignoring case) whose collection yields null for
            // "PowerOn" gives error 702. The Background and Interrupt sections have no such
            // requirement.
            if (string.Compare(section.Name, "Path", true) == 0 && ParseInfo.Pathes["PowerOn"] == null)
            {
                Error(ErrorCode._702, section);
            }
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
    }
}
