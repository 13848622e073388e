/*
 * Builds output states from IO state statements. Each new name is registered as an OutputState
 * symbol. Each snippet or primitive element of its initializer is turned into one path by the
 * subclass's Visit_Path. The state is then added to ParseInfo.OutputStates. ActionLabels is built
 * from ParseInfo.ActionFiles on first use and reused after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Data;
using ActionFile = Quaneno.QCode.Core.Data.ActionFile;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors
{
    abstract class absOutputStateVisitor : SectionVisitor
    {
        IList<string> _ActionLabels;

        public absOutputStateVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {
        }

        public IList<string> ActionLabels
        {
            // Built on first access and then cached in the field, so action files must be parsed
            // before the labels are first read.
            get { return _ActionLabels ?? (_ActionLabels = ActionFile.GetActionFileLabels(ParseInfo.ActionFiles)); }
        }

        protected abstract OutputState Visit_Path(CodeExpression subExpr);

        public override ParseVisitResult Visit(CodeSection section)
        {
            // The pin list is used only for its count, which limits how many initializer elements
            // a state should have.
            var pins = PinManager.GetPins(IOPinUsedType.GpioOutput, IOPinUsedType.GpioOutput);

            foreach (CodeStatement statement in section.Statements)
            {
                if (statement is CodeIOStateStatement)
                {
                    string name = (statement as CodeIOStateStatement).Name;
                    CodeExpression initExpression = (statement as CodeIOStateStatement).Initializer;
                    if (Visitor.SymbolTable.ContainsKey(name))
                    {
                        // A duplicate name reports error 104, and its initializer is not read.
                        Error(104, statement, name);
                    }
                    else
                    {
                        Visitor.SymbolTable[name] = new Symbol(name, SymbolType.OutputState);
                        State<OutputState> state = new State<OutputState> { Name = name };

                        //解析路径。
                        if (initExpression != null && initExpression is CodeIOStateExpression)
                        {
                            // An element whose index is at or past the pin count reports error 109
                            // but is still converted and added. With 4 output pins, 6 elements
                            // give two errors and 6 paths.
                            for (int index = 0; 
                                index < (initExpression as CodeArrayInitializerExpression).Initializers.Count;
                                index++)
                            {
                                CodeExpression item = (initExpression as CodeArrayInitializerExpression).Initializers[index];

                                if (index >= pins.Count)
                                {
                                    Error(109, item, name);
                                }
                                // Elements of any other kind are skipped without an error.
                                if ((item is CodeSnippetExpression) || (item is CodePrimitiveExpression))
                                {
                                    state.Pathes.Add(Visit_Path(item));
                                }
                            }
                        }
                        // The state is added even without an initializer; its path list is then
                        // empty.
                        ParseInfo.OutputStates.Add(state);
                    }
                }
            }
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
    }
}
