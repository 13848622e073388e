/*
 * Builds a user variable section. Each statement's first reserved word sets a size type (Var4,
 * Var8, Var16 or Var32) that applies to every name listed in the statement's array. Each array
 * element becomes a QCodeVariable, optionally with an initial expression. Names already used as
 * labels or earlier in the section are rejected. The result is stored as the plain or the storage
 * variable section, depending on the section id.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    /// <summary>
    /// ユーザ領域宣言セクションのビルダークラス。
    /// </summary>
    class VariableSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            var model = new QCodeElementCollection<QCodeVariable>(); 

            foreach (var statement in section.Statements)
            {
                this.BuildStatement(context, model, statement);
            }

            // For any other section id, the variables are built, with their errors reported, and
            // then discarded.
            if (section.Id == SectionId.VARIABLE)
                context.Initializer.SetVariableSection(model);
            else if(section.Id == SectionId.STORAGE_VARIABLE)
                context.Initializer.SetStorageVariableSection(model);
        }

        private void BuildStatement(BuildContext context, IQCodeElementCollection<QCodeVariable> model, Statement statement)
        {
            //keyword変数名[縦][式]
            var token = statement.Children.OfType<ReservedWordToken>().FirstOrDefault();
            if (token == null)
            {
                // A statement with no reserved word, or with one that is not a size type, gets
                // PARSE_ERROR and is skipped as a whole.
                context.AddError(statement.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }

            QCodeVariableType varType = ConvertToVarType(token.Id);

            if (varType == QCodeVariableType.Unknown)
            {
                context.AddError(token.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }

            //Note:式は変数名のみと定義しているが、これは後方互換性のためである。
            ArrayExpression array = statement.Children.OfType<ArrayExpression>().FirstOrDefault();
            if (array == null)
            {
                // A statement without an array declares nothing and produces no error.
                return;
            }

            foreach(var expr in array.Expressions)
            {
                // A bad element is reported and skipped; the remaining elements of the same array
                // are still processed.
                QCodeVariable variable = this.CreateVariable(expr);
                if (variable == null)
                {
                    context.AddError(expr.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }
                variable.VarType = varType;

                //LabelSectionに登録されているか？
                //VariableSectionに登録されているか？
                if (context.Model.CheckLabelExists(variable.Name) ||
                    model.ContainsKey(variable.Name))
                {
                    // A duplicate gets REDEFINED_LABEL at the name's location, and only the first
                    // definition is kept.
                    context.AddError(variable.NameLocation,
                    QCodeErrorId.REDEFINED_LABEL,
                    variable.Name);
                    continue;
                }
                model.Add(variable.Name, variable);
            }
        }

        /// <summary>
        /// Only VAR4, VAR8, VAR16 and VAR32 map to a type; any other reserved word gives Unknown.
        /// </summary>
        private QCodeVariableType ConvertToVarType(ReservedWordId id)
        {
            switch (id)
            {
                case ReservedWordId.VAR4:
                    return QCodeVariableType.Var4;
                case ReservedWordId.VAR8:
                    return QCodeVariableType.Var8;
                case ReservedWordId.VAR16:
                    return QCodeVariableType.Var16;
                case ReservedWordId.VAR32:
                    return QCodeVariableType.Var32;
                default:
                    return QCodeVariableType.Unknown;
            }
        }

        /// <summary>
        /// A primitive element gives a variable with only a name. A binary-operator element takes
        /// its name from the first Token child of its first term and uses its second term as
        /// InitExpr, whatever the operator is. Any other element returns null.
        /// </summary>
        private QCodeVariable CreateVariable(IExpression expr)
        {
            if (expr is PrimitiveExpression)
            {
                var identifierToken = ((PrimitiveExpression)expr).InnerToken as IToken;
                return new QCodeVariable(identifierToken.OriginalText)
                {
                    Location = expr.Location,
                    NameLocation = identifierToken.Location,
                };
            }
            else if (expr is BinaryOperatorExpression)
            {
                var term = ((BinaryOperatorExpression)expr).Expressions.ToList();
                var identifierToken = term[0].Children.OfType<Token>().FirstOrDefault() as IToken;
                var initExpr = term[1];
                return new QCodeVariable(identifierToken.OriginalText)
                {
                    InitExpr = initExpr,
                    Location = expr.Location,
                    NameLocation = identifierToken.Location,
                };
            }

            return null;
        }
    }
}
