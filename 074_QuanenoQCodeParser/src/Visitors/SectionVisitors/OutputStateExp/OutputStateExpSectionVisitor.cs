/*
 * Parses an output-state section into named states on one I/O expander chip, with one subclass for
 * each of EXP0 to EXP3. Visit registers each state name in the shared symbol table and converts
 * each path of its initializer into an OutputState through Visit_Path. It then appends the
 * finished state to the expander's OutputState list. Errors collect in the shared handler and are
 * returned in the result.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.Util;
using System;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.OutputStateExp
{
    abstract class OutputStateExpSectionVisitor : SectionVisitor
    {
        abstract protected IOExpanderChip Expander { get; }

        public OutputStateExpSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {

        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            // The number of pins the expander returns here limits how many paths a state may list.
            // With 4 pins, paths at index 4 and above report error 109.
            var pinList = Expander.GetPins(IOPinUsedType.Gpio | IOPinUsedType.GA, IOPinUsedType.None);

            foreach (var item in section.Statements)
            {
                var outputState = item as CodeIOStateStatement;

                if (outputState != null)
                {
                    // A name already in the symbol table, from this or an earlier section, reports
                    // error 104 and the statement is skipped, so the first definition stays.
                    if (Visitor.SymbolTable.ContainsKey(outputState.Name))
                    {
                        Error(104, item, outputState.Name);
                    }
                    else
                    {
                        // The symbol is added before the paths are parsed, so a later statement
                        // with the same name takes the duplicate branch.
                        Visitor.SymbolTable[outputState.Name] = new Symbol(outputState.Name, SymbolType.OutputState);

                        var state = new State<OutputState>() { Name = outputState.Name };
                        var iOStateExpr = outputState.Initializer as CodeIOStateExpression;

                        if (iOStateExpr != null)
                        {
                            for (int i = 0; i < iOStateExpr.Initializers.Count; i++)
                            {
                                var iOPath = iOStateExpr.Initializers[i];

                                //
                                // 路径超出了芯片支持的IO数量
                                //
                                if (i >= pinList.Count)
                                {
                                    Error(109, iOPath, outputState.Name);
                                }

                                // Only snippet and primitive expressions yield a path, and other
                                // expression kinds add nothing.
                                if (iOPath is CodeSnippetExpression || iOPath is CodePrimitiveExpression)
                                {
                                    state.Pathes.Add(Visit_Path(iOPath));
                                }
                            }
                        }

                        // The state is added even when some of its paths reported errors.
                        Expander.OutputState.Add(state);
                    }
                }
            }


            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }

        /// <summary>
        /// Upper-cases the expression text and looks it up by description in OutputStateType. Only
        /// HighZ, LRD and LWK are accepted. Another enum value, or text that makes the lookup
        /// throw, yields HighZ plus an Output State invalid-value error, so every call returns a
        /// state.
        /// </summary>
        protected OutputState Visit_Path(Quaneno.CodeDom.CodeExpression subExpr)
        {
            var state = new OutputState();
            var outstate = subExpr.ToString().ToUpper();

            try
            {
                var cw = (OutputStateType)EnumEx.GetValueFromDescription(outstate, typeof(OutputStateType));

                if (cw == OutputStateType.HighZ || cw == OutputStateType.LRD || cw == OutputStateType.LWK)
                {
                    state.Value = cw;
                }
                else
                {
                    state.Value = OutputStateType.HighZ;
                    //Error!
                    ERROR_INVALID_VALUE(subExpr, "Output State");
                }
            }
            catch (Exception)
            {
                state.Value = OutputStateType.HighZ;
                //Error!
                ERROR_INVALID_VALUE(subExpr, "Output State");
            }

            return state;
        }
    }

    class OutputStateExpSectionVisitor_0 : OutputStateExpSectionVisitor    {
        public OutputStateExpSectionVisitor_0(QCodeCodeVisitor visitor)
            : base(visitor)
        {

        }
        protected override IOExpanderChip Expander
        {
            get { return ParseInfo?.IoExpander.EXP0; }
        }
    }

    class OutputStateExpSectionVisitor_1 : OutputStateExpSectionVisitor
    {
        public OutputStateExpSectionVisitor_1(QCodeCodeVisitor visitor)
            : base(visitor)
        {

        }
        protected override IOExpanderChip Expander
        {
            get { return ParseInfo?.IoExpander.EXP1; }
        }
    }

    class OutputStateExpSectionVisitor_2 : OutputStateExpSectionVisitor
    {
        public OutputStateExpSectionVisitor_2(QCodeCodeVisitor visitor)
            : base(visitor)
        {

        }
        protected override IOExpanderChip Expander
        {
            get { return ParseInfo?.IoExpander.EXP2; }
        }
    }

    class OutputStateExpSectionVisitor_3 : OutputStateExpSectionVisitor
    {
        public OutputStateExpSectionVisitor_3(QCodeCodeVisitor visitor)
            : base(visitor)
        {

        }
        protected override IOExpanderChip Expander
        {
            get { return ParseInfo?.IoExpander.EXP3; }
        }
    }
}
