/*
 * Parses mark sections (wave, melody, note-on, action and PWM-IO) into sequences of path names.
 * The section name decides the destination list, the symbol type and the chip limit on steps. Each
 * state statement's name is registered. Its step count is checked against the limit, and each
 * snippet step must be "X" or name an existing path or background symbol. The resulting
 * State<string> is added to the chosen list.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using System.Text.RegularExpressions;
using Quaneno.Core;
using CodeVariableStatement = Quaneno.CodeDom.QCode.CodeVariableAssignStatement;
using CodeStateStatement = Quaneno.CodeDom.QCode.CodeStateStatement;
using CodeExpresstionStatement = Quaneno.CodeDom.QCode.CodeExpressionStatement;
using CodeSnippetExpression = Quaneno.CodeDom.QCode.CodeSnippetExpression;
namespace Quaneno.QCode.Parser.Visitors
{
    class StateSectionVisitor : SectionVisitor
    {
        public StateSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            SymbolType type;
            IList<IState<string>> dest;
            int maximumCount = 0;
            // The patterns are anchored only at the end, so the section name must end with the
            // suffix. "WaveMark" and "Wave Mark", with spaces or tabs in between, both select wave
            // marks, and so does "Voice WaveMark".
            if (Regex.IsMatch(section.Name, "WaveMark$", RegexOptions.IgnoreCase))
            {
                dest = ParseInfo.WaveMarks;
                type = SymbolType.WaveMark;
                maximumCount = ParseInfo.CurrentChip.MaximumWaveMark;
            }
            else if (Regex.IsMatch(section.Name, "Wave[ \t]+Mark$", RegexOptions.IgnoreCase))
            {
                dest = ParseInfo.WaveMarks;
                type = SymbolType.WaveMark;
                maximumCount = ParseInfo.CurrentChip.MaximumWaveMark;
            }
            else if (Regex.IsMatch(section.Name, "MelodyMark$", RegexOptions.IgnoreCase))
            {
                dest = ParseInfo.MelodyMarks;
                type = SymbolType.MelodyMark;
                maximumCount = ParseInfo.CurrentChip.MaximumMelodyMark;
            }
            else if (Regex.IsMatch(section.Name, "Melody[ \t]+Mark$", RegexOptions.IgnoreCase))
            {
                dest = ParseInfo.MelodyMarks;
                type = SymbolType.MelodyMark;
                maximumCount = ParseInfo.CurrentChip.MaximumMelodyMark;
            }
            else if (Regex.IsMatch(section.Name, "Note[ \t]+On$", RegexOptions.IgnoreCase))
            {
                dest = ParseInfo.NoteOnMarks;
                type = SymbolType.NoteOn;
                // For note-on marks the limit is the size of the chip's NoteOn collection.
                maximumCount = ParseInfo.CurrentChip.NoteOn.Count;
            }
            else if (Regex.IsMatch(section.Name, "Action[ \t]+Mark$", RegexOptions.IgnoreCase))
            {
                dest = ParseInfo.ActionMarks;
                type = SymbolType.ActionMark;
                maximumCount = ParseInfo.CurrentChip.MaximumActionMark;
            }
            else if (Regex.IsMatch(section.Name, "PWM-IO[ \t]+Mark$", RegexOptions.IgnoreCase))
            {
                dest = ParseInfo.PWMMarks;
                type = SymbolType.PWMMark;
                // PWM-IO marks share the action-mark limit.
                maximumCount = ParseInfo.CurrentChip.MaximumActionMark;
            }
            else
            {
                // For an unknown section name, error 100 covers the whole section and none of its
                // statements are read.
                Error(100, section);
                return new ParseVisitResult() { Errors = Errhdr.Errors };
            }

            foreach (CodeStatement item in section.Statements)
            {
                // Statements that are not state statements are ignored without error.
                if (item is CodeStateStatement)
                {
                    CodeStateStatement def = item as CodeStateStatement;
                    string name = (item as CodeStateStatement).Name;
                    if (Visitor.SymbolTable.ContainsKey(name))
                    {
                        // A duplicate name reports error 104 and adds no mark.
                        Error(104, item, name);
                    }
                    else
                    {
                        Visitor.SymbolTable[name] = new Symbol(name, type);
                        //检查项目数是否超过限制。

                        if (def.StateStatements.Count > maximumCount)
                        {
                            // Going over the limit reports error 109 spanning from the first step
                            // to the last. All steps are still processed and the mark is added.
                            // With a limit of 8 and 10 steps, one error is raised and the mark can
                            // hold all 10 paths.
                            Error(109,
                                def.StateStatements[0].StartLocation, def.StateStatements[def.StateStatements.Count-1].EndLocation,
                                name);

                        }
                        //构造序列对象
                        State<string> mark = new State<string>() {Name = def.Name};

                        //生成序列

                        foreach (CodeStatement inst in def.StateStatements)
                        {
                            // Only expression statements that hold a snippet count as steps; any
                            // other step is dropped without an error.
                            if (inst is CodeExpresstionStatement 
                                && (inst as CodeExpresstionStatement).Expression is CodeSnippetExpression)
                            {
                                string path =
                                    ((inst as CodeExpresstionStatement).Expression as CodeSnippetExpression).Value;

                                // "X" is accepted in any case without a lookup and kept as
                                // written.
                                if (string.Compare("X", path, true) != 0)
                                {
                                    //检查路线是否存在。

                                    Symbol pathSymbol;
                                    // The lookup only finds symbols already registered, so path
                                    // and background definitions must be visited before this
                                    // section.
                                    if (Visitor.SymbolTable.TryGetValue(path, out pathSymbol))
                                    {
                                        if (!(pathSymbol.Type == SymbolType.Path ||
                                            pathSymbol.Type == SymbolType.BackGround1 ||
                                            pathSymbol.Type == SymbolType.BackGround2 ||
                                            pathSymbol.Type == SymbolType.BackGround3))
                                        {
                                            // A symbol of another type reports error 700 and drops
                                            // this step; the later steps are still checked.
                                            Error(700, inst, path);
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // An unknown name is handled the same way: error 700 and
                                        // the step is dropped.
                                        Error(700, inst, path);
                                        continue;
                                    }
                                }

                                mark.Pathes.Add(path);
                            }
                        }
                        // The mark is added even when some steps were dropped or the limit was
                        // exceeded.
                        dest.Add(mark);
                    }
                }
            }
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
    }
}
