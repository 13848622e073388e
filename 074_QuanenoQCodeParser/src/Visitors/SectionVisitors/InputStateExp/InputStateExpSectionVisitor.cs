/*
 * Handles an input-state section for one IO expander chip, which each subclass chooses through
 * Expander. Visit works out how many inputs the chip has and registers each state statement's name
 * in the visitor's symbol table. It then turns each statement's initializer into a State holding
 * one InputState per sub-expression and adds that State to the chip's InputState list. Errors
 * gathered during the visit are returned in the ParseVisitResult.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.InputStateExp
{
    abstract class InputStateExpSectionVisitor:SectionVisitor
    {
        abstract protected IOExpanderChip Expander
        {
            get;
        }
        //============================================================
        // 函式：InputStateExpSectionVisitor
        //============================================================
        public InputStateExpSectionVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {
        }

        //============================================================
        // 函式：IOStateStatement
        //------------------------------------------------------------
        // 用途：加入 I/O 狀態到集合中
        //============================================================
        private bool IOStateStatement(CodeIOStateStatement stmt, int input, out State<InputState> IOStateItem)
        {
            // 檢查表示式型態是否為 I/O 狀態集
            CodeIOStateExpression msgExp;
            // A statement whose initializer is not an IO state expression yields false, and
            // nothing is added to the chip.
            if ((msgExp = stmt.Initializer as CodeIOStateExpression) != null)
            {
                // 建立 I/O 狀態集
                IOStateItem = new State<InputState>();
                IOStateItem.Name = stmt.Name;

                // 檢查狀態數量是否超過輸入數量
                int pathCount = msgExp.Initializers.Count;
                for (int i = 0; i < pathCount; i++)
                {
                    // Entries beyond the input count are reported with error 109 but still
                    // processed. With 10 inputs and 12 entries, for example, indices 10 and 11 are
                    // reported.
                    if(i>=input) Error( 109, msgExp.Initializers[i], stmt.Name);
                    // 檢查是否為路徑描述陳
                    CodeIOStateSubExpression pathExp;
                    // Entries that are not sub-expressions are skipped, so Pathes can be shorter
                    // than the initializer list.
                    if ((pathExp = msgExp.Initializers[i] as CodeIOStateSubExpression) != null)
                    {
                        // 建立輸入狀態
                        InputState path = new InputState();

                        // 基本組態
                        for (int j = 0; j < pathExp.Initializers.Count; j++)
                        {
                            // 檢查是否為路徑描述陳
                            CodeSnippetExpression item;
                            if ((item = pathExp.Initializers[j] as CodeSnippetExpression) != null)
                            {
                                // 檢查下降路徑
                                if (j == 0) path.FallingPath = item.Value;

                                // 檢查上升路徑
                                if (j == 1) path.RisingPath = item.Value;
                            }

                        }
                        IOStateItem.Pathes.Add(path);
                    }
                }
                return true; 
            }
            IOStateItem = null;
            return false;
        }

        //============================================================
        // 函式：Visit
        //------------------------------------------------------------
        // 用途：訪問陳述集
        //============================================================
        public override ParseVisitResult Visit(CodeSection section)
        {
            CurrentSection = section;
            // The input count adds the chip's GPIO input pins to every cell of its input matrix.
            // For example, 4 input pins and a 2 by 3 matrix give 10.
            int count = Expander.GetPins(IOPinUsedType.GpioInput | IOPinUsedType.GpioInput).Count
                + Expander.MatirxInputs.Count*Expander.MatirxOutputs.Count;
            foreach (var statement in section.Statements)
            {
                CodeIOStateStatement outPathStmt;
                if ((outPathStmt = statement as CodeIOStateStatement) != null)
                {
                    if (Visitor.SymbolTable.ContainsKey(outPathStmt.Name))
                    {
                        // A name already in the visitor's symbol table is reported as error 104;
                        // otherwise it is registered as an InputState symbol.
                        Error(104, statement, outPathStmt.Name);
                    }
                    else
                    {
                        Visitor.SymbolTable[outPathStmt.Name] = new Symbol(outPathStmt.Name, SymbolType.InputState);
                    }

                    State<InputState> item;
                    if (IOStateStatement(outPathStmt, count, out item))
                        Expander.InputState.Add(item);

                    continue;
                }
                // Statements of any other kind are reported, and the visit continues.
                ERROR_INVALID_EXPRESSION(statement);
            }

            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }
    }
}
