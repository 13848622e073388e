/*
 * Collects input and output state definitions and path rename lists, then turns them into one
 * batch of edit items applied by LayoutManager.ComplexReplace. ComplexReplace always builds the
 * input and output state sections first. Then, for each of the four path lists that has entries,
 * GetPathItems produces edits against the "Path", "Background1", "Background2" or "Background3"
 * section. The PathCollection properties hold the existing paths used for comparison. The lists
 * hold Original/Current name pairs.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Command.IOExpanderState.NY5;
using Quaneno.QCode.Wpf.Editor;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState.Codegen
{
    class IOExpanderStateCodegen
    {
        public string InputSectionName { get; set; } = string.Empty;

        public string OutputSectionName { get; set; } = string.Empty;

        public IList<IOStateValue> Inputs { get; } = new List<IOStateValue>();

        public IList<IOStateValue> Outputs { get; } = new List<IOStateValue>();


        public PathCollection Paths { get; set; } 

        public IList<PathItem> Foreground { get; } = new List<PathItem>();

        public PathCollection Background1s { get; set; }

        public IList<PathItem> Background1 { get; } = new List<PathItem>();

        public PathCollection Background2s { get; set; }
        public IList<PathItem> Background2 { get; } = new List<PathItem>();

        public PathCollection Background3s { get; set; }

        public IList<PathItem> Background3 { get; } = new List<PathItem>();

        /// <summary>
        /// Each IOStateValue becomes a CodeIOStateStatement named after it, with every item string
        /// wrapped as a snippet in its own sub-expression. The result replaces an existing section
        /// of the same name, or is inserted at the end when none is found.
        /// </summary>
        IComplexReplaceItem CreateState(string name, IList<IOStateValue> list)
        {

            var section = CodeGenerator.CreateSection(name);
            foreach (var e in list)
            {
                var state = new CodeIOStateStatement(e.Name);
                var collection = new CodeDom.CodeExpressionCollection();
                foreach (var item in e.Items)
                {
                    var subItems = new CodeDom.CodeExpressionCollection();
                    subItems.Add(new CodeSnippetExpression(item));
                    collection.Add(new CodeIOStateSubExpression(subItems));
                }

                // A state with no items gets no initializer and is written with its name only.
                if (collection.Count > 0)
                {
                    var initializer = new CodeIOStateExpression(collection);
                    state.Initializer = initializer;
                }

                section.Statements.Add(state);
            }

            IComplexReplaceItem replaceItem;
            if (RefactoringService.FindSection(name, out var oldSection))
            {
                replaceItem = new ReplaceCodeItem(oldSection, section);
            }
            else
            {
                replaceItem = new InsertCodeEndItem(section);
            }

            return replaceItem;
        }

        /// <summary>
        /// If the section exists, this renames matched paths, appends missing ones and removes
        /// existing paths no longer listed. If it does not exist, the section is built from the
        /// Current names and inserted at the end.
        /// </summary>
        List<IComplexReplaceItem> GetPathItems(string sectionName, IList<PathItem> collection, PathCollection pathCollection)
        {
            if (RefactoringService.FindSection(sectionName, out var section))
            {
                var replaceItems = new List<IComplexReplaceItem>();

                var list = new List<CodeDom.CodeObject>();

                foreach (var e in collection)
                {
                    if (pathCollection != null)
                    {
                        if (RefactoringService.FindStatmentInSectionByName(section, e.Original, out var oldState) && oldState is CodePathStatement item)
                        {
                            // The range starts at the statement and spans the old name's length on
                            // the same line, so only the name is swapped for e.Current. For
                            // example, a name "Walk" at column 5 covers columns 5 to 9.
                            var replaceItem = new ReplaceTextItem(oldState.StartLocation, new CodeDom.CodeLocation(oldState.StartLocation.Line, oldState.StartLocation.Column + item.Name.Length), e.Current);
                            replaceItems.Add(replaceItem);
                        }
                        else
                        {
                            // The collection indexer returns null when no path has that name. Only
                            // then is a new statement appended, so an existing name is not added
                            // twice.
                            if (pathCollection[e.Current] == null)
                            {
                                list.Add(CodeGenerator.CreatePathStatement(e.Current));
                            }
                        }
                    }
                }

                {
                    // The append item is added even when the list is empty.
                    replaceItems.Add(new AppendCodeItem(section, list.ToArray()));
                }

                if (pathCollection != null)
                foreach (var e in pathCollection)
                {
                    bool found = false;
                    // Reserved paths count as found and are never removed.
                    if (PathCollection.IsReservePath(e.Name))
                    {
                        found = true;
                    }
                    else
                    {
                        foreach (var pathItem in collection)
                        {
                            // Matching is case-insensitive and uses Original, or Current when
                            // Original is blank. So an item with empty Original and Current "Run"
                            // keeps an existing path "run".
                            if (string.Compare(string.IsNullOrWhiteSpace(pathItem.Original) ? pathItem.Current : pathItem.Original, e.Name, ignoreCase: true) == 0)
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    if (found == false)
                    {
                        // Only a path statement is removed. Any other statement with the same name
                        // stays.
                        if (RefactoringService.FindStatmentInSectionByName(section, e.Name, out var oldState))
                        {
                            if (oldState is CodePathStatement)
                            {
                                var replaceItem = new RemoveCodeEndItem(oldState);
                                replaceItems.Add(replaceItem);
                            }
                        }
                    }
                }

                return replaceItems;
            }
            else
            {
                // No section by that name exists, so every Current name becomes a path statement
                // in a fresh section.
                section = CodeGenerator.CreateSection(sectionName);
                foreach (var e in collection)
                {
                    section.Statements.Add(CodeGenerator.CreatePathStatement(e.Current));
                }

                //insert new section
                return new List<IComplexReplaceItem>() { new InsertCodeEndItem(section) };
            }
        }

        public void ComplexReplace()
        {
            var replaceItems = new List<IComplexReplaceItem>();
            replaceItems.Add(CreateState(InputSectionName, Inputs));
            replaceItems.Add(CreateState(OutputSectionName, Outputs));

            // A section whose list is empty is left untouched, so its existing paths are neither
            // renamed nor removed.
            if (Foreground?.Count > 0)
            {
                replaceItems.AddRange(GetPathItems("Path", Foreground, Paths));
            }
            if (Background1?.Count > 0)
            {
                replaceItems.AddRange(GetPathItems("Background1", Background1, Background1s));
            }
            if (Background2?.Count > 0)
            {
                replaceItems.AddRange(GetPathItems("Background2", Background2, Background2s));
            }
            if (Background3?.Count > 0)
            {
                replaceItems.AddRange(GetPathItems("Background3", Background3, Background3s));
            }

            LayoutManager.ComplexReplace(replaceItems);
        }

    }

    /// <summary>
    /// One named state with its ordered item texts. Count always equals Items.Count.
    /// </summary>
    class IOStateValue
    {
        public string Name { get; set; }
        public IList<string> Items { get; } = new List<string>();
        public int Count { get => Items.Count;  }
    }

    /// <summary>
    /// Original is the name as found in existing code, and may be blank for a new path. Current is
    /// the name to write.
    /// </summary>
    class PathItem
    {
        public string Original { get; set; }
        public string Current { get; set; }

    }
}
