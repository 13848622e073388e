/*
 * Converts an ANTLR parse tree of a QCode source file into the program's own syntax tree of
 * sections, statements, steps, expressions and typed tokens. Each Visit override handles one
 * grammar rule: it visits child rules through Accept or a direct Visit call, turns tokens into
 * elements through VisitTerminal, and joins the results either with SyntaxBuilder.CreateNode or by
 * appending children in source order. Section visitors, mostly through EnterSection, set
 * _currentSection before visiting their statements, and VisitTerminal and the keyword builders
 * read it, so the same token can become a keyword in one section and a plain token in another. At
 * the top, VisitFile lets the base visitor walk the file, AggregateResult gathers the returned
 * sections into one Node, and VisitFile copies them into a Tree. Errors found while typing number,
 * time, frequency and size tokens or while attaching extensions go to the IErrorCollect passed to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Antlr4.Runtime;
using Antlr4.Runtime.Sharpen;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.MIDIConverter;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Syntax.Parser
{
    using IToken = Antlr4.Runtime.IToken;

    /// <summary>
    /// Visitor over the QCode grammar whose every Visit method returns one IElement: a node, a
    /// token or an ErrorNode. Rules without an override here fall back to the base visitor's child
    /// walk, and the results of that walk are combined by AggregateResult near the end of the
    /// class.
    /// </summary>
    class SyntaxTreeVisitor : QCodeParserBaseVisitor<IElement>
    {
        /// <summary>
        /// One builder per visitor. It creates nodes from an ordered list of children and also
        /// builds sections, commands, file and option statements and the repeat and background
        /// extensions.
        /// </summary>
        SyntaxBuilder syntaxBuilder = new SyntaxBuilder();
        /// <summary>
        /// Section whose statements are being visited. It is read by VisitTerminal and by every
        /// AntlrConverter.CreateKeyWord call, so it must be set before a section's statements are
        /// visited. EnterSection leaves it set when it returns, while the input state, output state
        /// and option section visitors reset it to UNKNOWN afterwards. Before any section has been
        /// entered it holds the enum's default value.
        /// </summary>
        SectionId _currentSection;

        /// <summary>
        /// Error sink shared with the token factories (frequency, time and size tokens), with
        /// IStep.AttachExtension, and with the numeric voice key parse in VisitVoice_param_key.
        /// </summary>
        readonly IErrorCollect ec;

        public SyntaxTreeVisitor(IErrorCollect ec)
        {
            this.ec = ec;
        }

        /// <summary>
        /// Section visitors like this one only pick the section id, the heading token and the
        /// statement contexts. EnterSection sets _currentSection to ACTION_FILE before it visits
        /// each voice_file statement, so keywords created inside are tagged with that section.
        /// </summary>
        public override IElement VisitAction_file_section([NotNull] QCodeParser.Action_file_sectionContext context)
        {
            return EnterSection(SectionId.ACTION_FILE, context.ACTION_SECTION(), context.voice_file());
        }

        /// <summary>
        /// The action mark, PWMIO mark, melody mark, note-on and wave mark sections all share
        /// mark_stmt; only the section id passed here tells their statements apart.
        /// </summary>
        public override IElement VisitAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context)
        {
            return EnterSection(SectionId.ACTIONMARK_STATE, context.ACTIONMARK_SECTION(), context.mark_stmt());
        }

        public override IElement VisitPwmio_mark_section([NotNull] QCodeParser.Pwmio_mark_sectionContext context)
        {
            return EnterSection(SectionId.PWMIO_MARK_STATE, context.PWMIO_MARK_SECTION(), context.mark_stmt());
        }

        public override IElement VisitAsm_section([NotNull] QCodeParser.Asm_sectionContext context)
        {
            return EnterSection(SectionId.ASM, context.ASM_SECTION(), context.asm_stmt());
        }

        /// <summary>
        /// Builds a Statement from the ID, the braces and every assembler line in source order.
        /// Each ASM_LINE goes through CreateRawToken rather than VisitTerminal, so its text is kept
        /// as one untyped RawTextToken.
        /// </summary>
        public override IElement VisitAsm_stmt([NotNull] QCodeParser.Asm_stmtContext context)
        {
            var result = new Statement();

            result.AppendChildren(VisitTerminal(context.ID()));
            result.AppendChildren(VisitTerminal(context.LBRACE()));

            foreach (var token in context.ASM_LINE())
            {
                result.AppendChildren(CreateRawToken(token));
            }

            result.AppendChildren(VisitTerminal(context.RBRACE()));

            return result;
        }

        /// <summary>
        /// The interrupt, background, macro, path, sentence and subroutine sections all hold path
        /// rules, so each becomes a section of PathStatement children built by VisitPath.
        /// </summary>
        public override IElement VisitInterrupt_section([NotNull] QCodeParser.Interrupt_sectionContext context)
        {
            return EnterSection(SectionId.INTERRUPT, context.INTERRUPT_SECTION(), context.path());
        }

        public override IElement VisitBackground1_section([NotNull] QCodeParser.Background1_sectionContext context)
        {
            return EnterSection(SectionId.BACKGROUND1, context.BACKGROUND1_SECTION(), context.path());
        }

        public override IElement VisitBackground2_section([NotNull] QCodeParser.Background2_sectionContext context)
        {
            return EnterSection(SectionId.BACKGROUND2, context.BACKGROUND2_SECTION(), context.path());
        }

        public override IElement VisitBackground3_section([NotNull] QCodeParser.Background3_sectionContext context)
        {
            return EnterSection(SectionId.BACKGROUND3, context.BACKGROUND3_SECTION(), context.path());
        }

        public override IElement VisitC_code_section([NotNull] QCodeParser.C_code_sectionContext context)
        {
            return EnterSection(SectionId.C_CODE, context.C_CODE_SECTION(), context.c_line());
        }

        /// <summary>
        /// Builds an assignment whose right side is a call on the KHZ token. The result is
        /// VarAssignStep(lhs, EQU, MethodInvokeExpression(command)), and the command's children are
        /// the KHZ token, the left quote, a parameter node and the right quote.
        /// </summary>
        public override IElement VisitCmd_1khz([NotNull] QCodeParser.Cmd_1khzContext context)
        {
            IExpression lhsExpression;

            // A PIN target becomes a bit identifier and an ID target a plain identifier; any other
            // shape goes to the base visitor, which walks the children and combines their results
            // through AggregateResult.
            if (context.PIN() != null)
            {
                lhsExpression = new PrimitiveExpression(OperandId.IDENTIFIER_BIT,
                    VisitTerminal(context.PIN()));
            }
            else if (context.ID() != null)
            {
                lhsExpression = CreateID_Expr(context.ID());
            }
            else
            {
                return base.VisitCmd_1khz(context);
            }

            var opEqual = VisitTerminal(context.EQU());

            var cmdArg = syntaxBuilder.CreateCommand(VisitTerminal(context.KHZ()));
            // The parameter node is appended even when there is no argument, so the command keeps
            // the same four-child layout with or without one.
            var cmdArgList = new CommandStepParameter();

            cmdArg.AppendChildren(VisitTerminal(context.LQUOTE()));

            if (context.cmd_arg() != null)
            {
                var arg1Result = context.cmd_arg().Accept(this);
                // An argument whose visit returns null is left out, which leaves the parameter
                // node empty.
                if (arg1Result != null)
                {
                    cmdArgList.AppendChildren(arg1Result);
                }
            }

            cmdArg.AppendChildren(cmdArgList);
            cmdArg.AppendChildren(VisitTerminal(context.RQUOTE()));
            
            var rhsExpression = syntaxBuilder
                .CreateNode<MethodInvokeExpression>(cmdArg);

            return syntaxBuilder.CreateNode<VarAssignStep>
                (lhsExpression, opEqual, rhsExpression);
        }

        /// <summary>
        /// When the argument is a single token, its element is wrapped in a PrimitiveExpression
        /// whose operand kind comes from the token's runtime type. For example, a TimeMsToken
        /// implementing ITimeToken yields OperandId.TIME, and an unrecognised token yields
        /// OperandId.UNKNWON.
        /// </summary>
        public override IElement VisitCmd_arg([NotNull] QCodeParser.Cmd_argContext context)
        {
            if (context.cmd_arg_token() != null)
            {
                var argResult = VisitCmd_arg_token(context.cmd_arg_token());
                return new PrimitiveExpression(GetOperandTypeFromToken(argResult), argResult);
            }

            return base.VisitCmd_arg(context);
        }

        /// <summary>
        /// A pin mask is an AT operator followed by a NUMBER operand, stored as a
        /// UnaryOperatorExpression with the operator first.
        /// </summary>
        public override IElement VisitCmd_arg_pin_mask([NotNull] QCodeParser.Cmd_arg_pin_maskContext context)
        {
            var maskExpression = new UnaryOperatorExpression();

            maskExpression.AppendChildren(VisitTerminal(context.AT()));
            maskExpression.AppendChildren(CreateNumberExpr(context.NUMBER()));

            return maskExpression;
        }

        public override IElement VisitCmd_arg_register([NotNull] QCodeParser.Cmd_arg_registerContext context)
        {
            // A second ID together with a first COLON means a register tuple. The loop keeps
            // adding identifiers until ID(index) returns null, so two IDs joined by one colon give
            // a RegTupleExpression with two identifier children.
            if (context.ID(1) != null && context.COLON(0) != null)
            {
                var regExp = new RegTupleExpression();

                for (int index = 0; context.ID(index) != null; index++)
                {
                    regExp.AppendChildren(CreateID_Expr(context.ID(index)));
                }

                // An INC suffix wraps the tuple with the operand first and the operator second,
                // the reverse of the prefix NOT layouts used elsewhere in this class.
                if (context.INC() != null)
                {
                    return syntaxBuilder.CreateNode<UnaryOperatorExpression>
                        (regExp, VisitTerminal(context.INC()));
                }

                return regExp;
            }

            // Single-register form; it is wrapped by the same INC check as the tuple form.
            var operand = CreateID_Expr(context.ID(0));

            if (context.INC() != null)
            {
                return syntaxBuilder.CreateNode<UnaryOperatorExpression>
                    (operand, VisitTerminal(context.INC()));
            }

            return operand;
        }

        /// <summary>
        /// Children follow source order: target, assignment operator, value. The operator's element
        /// comes from the var_op_assign visit, which has no override here.
        /// </summary>
        public override IElement VisitCmd_assign([NotNull] QCodeParser.Cmd_assignContext context)
        {
            var lhsExpression = context.var_lhs().Accept(this);
            var rhsExpression = context.var_rhs().Accept(this);
            var opAssign = VisitVar_op_assign(context.var_op_assign());

            return syntaxBuilder.CreateNode<VarAssignStep>
                (lhsExpression, opAssign, rhsExpression);
        }

        public override IElement VisitCmd_assign_expr([NotNull] QCodeParser.Cmd_assign_exprContext context)
        {
            var lhsExpression = context.var_lhs().Accept(this);
            // The EQU token is turned into an EQUAL operator directly, so its element does not
            // depend on the VisitTerminal mapping.
            var opAssign =AntlrConverter.CreateOperator(OperatorId.EQUAL, context.EQU());
            var rhsExpression = VisitVar_op_binary_expr(context.var_op_binary_expr());

            return syntaxBuilder.CreateNode<VarAssignStep>
                (lhsExpression, opAssign, rhsExpression);
        }

        /// <summary>
        /// Visits the wrapped command first and then builds a background extension from the AND
        /// token, the brackets and one element per ID level in source order. The command's own
        /// element is returned, so this rule adds no node of its own to the tree.
        /// </summary>
        public override IElement VisitCmd_background([NotNull] QCodeParser.Cmd_backgroundContext context)
        {
            var cmdResult = context.cmd().Accept(this);
            var backgroundAnd = VisitTerminal(context.AND());
            var beginToken = VisitTerminal(context.LBRACKET());
            var endToken = VisitTerminal(context.RBRACKET());

            var levels = new List<IElement>();

            foreach (var id in context.ID())
            {
                levels.Add(VisitTerminal(id));
            }

            var backgroundExpr = syntaxBuilder.CreateBackgroundExtension(
                backgroundAnd, beginToken, levels, endToken);

            // The extension is attached only to an IStep; for any other result it is built and not
            // attached. AttachExtension receives ec so it can report errors itself.
            if (cmdResult is IStep)
            {
                ((IStep)cmdResult).AttachExtension(ec, backgroundExpr);
            }

            return cmdResult;
        }

        /// <summary>
        /// Braced list of commands as a CompositeStep: opening brace, each non-null command result,
        /// closing brace.
        /// </summary>
        public override IElement VisitCmd_block([NotNull] QCodeParser.Cmd_blockContext context)
        {
            var block = new CompositeStep();

            block.AppendChildren(VisitTerminal(context.LBRACE()));

            foreach (var subCmd in context.cmd())
            {
                var cmdResult = subCmd.Accept(this);
                if (cmdResult != null)
                {
                    block.AppendChildren(cmdResult);
                }
            }

            block.AppendChildren(VisitTerminal(context.RBRACE()));

            return block;
        }

        /// <summary>
        /// Comparison condition stored as BinaryOperatorExpression(left, comparison operator,
        /// right).
        /// </summary>
        public override IElement VisitCmd_cond_expr_cmp([NotNull] QCodeParser.Cmd_cond_expr_cmpContext context)
        {
            var leftOperand = context.var_lhs().Accept(this);
            var condOperator = VisitCompare_op(context.compare_op());
            var rightOperand = context.var_rhs().Accept(this);

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>
                (leftOperand, condOperator, rightOperand);
        }

        /// <summary>
        /// A function call used as a condition: the command built by VisitCmd_func_call is wrapped
        /// in a MethodInvokeExpression, so it reads as a value rather than a step.
        /// </summary>
        public override IElement VisitCmd_cond_expr_func([NotNull] QCodeParser.Cmd_cond_expr_funcContext context)
        {
            var methodNode = syntaxBuilder
                .CreateNode<MethodInvokeExpression>
                    (VisitCmd_func_call(context.cmd_func_call()));

            return methodNode;
        }

        public override IElement VisitCmd_cond_expr_func_not([NotNull] QCodeParser.Cmd_cond_expr_func_notContext context)
        {
            var methodNode = syntaxBuilder
                .CreateNode<MethodInvokeExpression>
                    (VisitCmd_func_call(context.cmd_func_call()));

            // NOT comes first and the call second, the prefix layout of UnaryOperatorExpression.
            var notNode = syntaxBuilder.CreateNode<UnaryOperatorExpression>
                (VisitTerminal(context.NOT()),
                    methodNode);

            return notNode;
        }

        public override IElement VisitCmd_cond_expr_func_cmp([NotNull] QCodeParser.Cmd_cond_expr_func_cmpContext context)
        {
            var methodNode = syntaxBuilder
                .CreateNode<MethodInvokeExpression>
                    (VisitCmd_func_call(context.cmd_func_call()));

            var condOperator = VisitCompare_op(context.compare_op());
            var rightOperand = context.var_rhs().Accept(this);

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>
                (methodNode, condOperator, rightOperand);
        }

        /// <summary>
        /// Port bit test: a RegBitValueExpression holding the port as an IDENTIFIER operand
        /// followed by the bracketed mask array.
        /// </summary>
        public override IElement VisitCmd_cond_expr_port([NotNull] QCodeParser.Cmd_cond_expr_portContext context)
        {
            var id = new PrimitiveExpression
                (OperandId.IDENTIFIER, VisitId_port(context.id_port()));

            var portExpr = new RegBitValueExpression();

            portExpr.AppendChildren(id);
            portExpr.AppendChildren(VisitPort_mask_array(context.port_mask_array()));

            return portExpr;
        }

        public override IElement VisitCmd_cond_expr_port_not([NotNull] QCodeParser.Cmd_cond_expr_port_notContext context)
        {
            var id = new PrimitiveExpression
                (OperandId.IDENTIFIER, VisitId_port(context.id_port()));

            var notToken = VisitTerminal(context.NOT());

            var portExpr = new RegBitValueExpression();

            portExpr.AppendChildren(id);
            portExpr.AppendChildren(VisitPort_mask_array(context.port_mask_array()));

            // Negated form of the port test, with the NOT operator placed before the
            // RegBitValueExpression.
            var notExpr = syntaxBuilder.CreateNode<UnaryOperatorExpression>
                (notToken, portExpr);

            return notExpr;
        }

        /// <summary>
        /// Builds a ConditionalStep from up to four children in source order: condition, question
        /// mark, first target, second target. Each part is appended only when its context exists
        /// and its visit returns non-null, so a condition with a single target yields three
        /// children instead of four.
        /// </summary>
        public override IElement VisitCmd_conditional([NotNull] QCodeParser.Cmd_conditionalContext context)
        {
            IElement parameter;

            var conditionStep = syntaxBuilder
                .CreateNode<ConditionalStep>();

            if (context.cond_expr() != null)
            {
                if ((parameter = context.cond_expr().Accept(this)) != null)
                {
                    conditionStep.AppendChildren(parameter);
                }
            }

            if (context.QUESTION() != null)
            {
                if ((parameter =VisitTerminal(context.QUESTION())) != null)
                {
                    conditionStep.AppendChildren(parameter);
                }
            }


            if (context.cond_target(0) != null)
            {
                if ((parameter = context.cond_target(0).Accept(this)) != null)
                {
                    conditionStep.AppendChildren(parameter);
                }
            }


            if (context.cond_target(1) != null)
            {
                if ((parameter = context.cond_target(1).Accept(this)) != null)
                {
                    conditionStep.AppendChildren(parameter);
                }
            }

            return conditionStep;
        }

        /// <summary>
        /// Builds a ConditionalStep in source order: IF keyword, left quote, condition, right
        /// quote, then-branch CompositeStep, and, only when ELSE is present, the ELSE keyword and
        /// an else-branch CompositeStep.
        /// </summary>
        public override IElement VisitCmd_conditional2([NotNull] QCodeParser.Cmd_conditional2Context context)
        {
            IElement parameter;

            var conditionStep = syntaxBuilder
                .CreateNode<ConditionalStep>();

            if (context.IF() != null)
            {
                // Keywords are tagged with _currentSection, so the same word may resolve
                // differently per section.
                conditionStep.AppendChildren(AntlrConverter.CreateKeyWord(context.IF(), _currentSection));
            }

            if (context.LQUOTE() != null)
            {
                if ((parameter = VisitTerminal(context.LQUOTE())) != null)
                {
                    conditionStep.AppendChildren(parameter);
                }
            }

            if (context.cond_expr() != null)
            {
                if ((parameter = context.cond_expr().Accept(this)) != null)
                {
                    conditionStep.AppendChildren(parameter);
                }
            }

            if (context.RQUOTE() != null)
            {
                if ((parameter = VisitTerminal(context.RQUOTE())) != null)
                {
                    conditionStep.AppendChildren(parameter);
                }
            }

            // The then-branch CompositeStep is appended even when it stays empty, so the branch
            // sits at a fixed position after the condition parts.
            var stepIf = new CompositeStep();

            if (context.cond_target(0) != null)
            {
                if ((parameter = context.cond_target(0).Accept(this)) != null)
                {
                    stepIf.AppendChildren(parameter);
                }
            }

            conditionStep.AppendChildren(stepIf);

            // Without ELSE no else keyword or else CompositeStep is added, so the presence of an
            // else branch shows in the child count.
            if (context.ELSE() != null)
            {
                conditionStep.AppendChildren(AntlrConverter.CreateKeyWord(context.ELSE(), _currentSection));

                var stepElse = new CompositeStep();

                if (context.cond_target(1) != null)
                {
                    if ((parameter = context.cond_target(1).Accept(this)) != null)
                    {
                        stepElse.AppendChildren(parameter);
                    }
                }

                conditionStep.AppendChildren(stepElse);
            }

            return conditionStep;
        }

        /// <summary>
        /// Builds a DoWhileStep in source order: DO keyword, body CompositeStep with its braces,
        /// WHILE keyword, quotes and condition. Each token is appended only when present, and null
        /// command results are dropped from the body.
        /// </summary>
        public override IElement VisitCmd_do_while([NotNull] QCodeParser.Cmd_do_whileContext context)
        {
            IElement parameter;

            var doWhileStep = new DoWhileStep();

            var doLabel = context.DO();
            if (doLabel != null)
            {
                doWhileStep.AppendChildren(AntlrConverter.CreateKeyWord(doLabel, _currentSection));
            }

            var compositeStep = new CompositeStep();

            var bracketBegin = context.LBRACE();
            if (bracketBegin != null)
            {
                compositeStep.AppendChildren(VisitTerminal(bracketBegin));
            }

            foreach (var subCmd in context.cmd())
            {
                if (subCmd != null)
                {
                    if ((parameter = subCmd.Accept(this)) != null)
                    {
                        compositeStep.AppendChildren(parameter);
                    }
                }
            }

            var bracketClose = context.RBRACE();
            if (bracketClose != null)
            {
                compositeStep.AppendChildren(VisitTerminal(bracketClose));
            }

            doWhileStep.AppendChildren(compositeStep);

            var whileLabel = context.WHILE();
            if (whileLabel != null)
            {
                doWhileStep.AppendChildren(AntlrConverter.CreateKeyWord(whileLabel, _currentSection));
            }

            var quoteBegin = context.LQUOTE();
            if (quoteBegin != null)
            {
                doWhileStep.AppendChildren(VisitTerminal(quoteBegin));
            }

            if (context.cond_expr() != null)
            {
                if ((parameter = context.cond_expr().Accept(this)) != null)
                {
                    doWhileStep.AppendChildren(parameter);
                }
            }

            var quoteClose = context.RQUOTE();
            if (quoteClose != null)
            {
                doWhileStep.AppendChildren(VisitTerminal(quoteClose));
            }

            return doWhileStep;
        }

        /// <summary>
        /// Builds a ForEachStep from the FOR keyword, the quotes around the LoopExpression from
        /// VisitFor_decl, and a CompositeStep body with its braces. The LoopExpression is appended
        /// unconditionally, unlike the optional tokens around it.
        /// </summary>
        public override IElement VisitCmd_for([NotNull] QCodeParser.Cmd_forContext context)
        {
            var forEachStep = new ForEachStep();

            var labelForToken = context.FOR();
            if (labelForToken != null)
            {
                forEachStep.AppendChildren(AntlrConverter.CreateKeyWord(labelForToken, _currentSection));
            }

            var quoteFor = context.LQUOTE();
            if (quoteFor != null)
            {
                forEachStep.AppendChildren(VisitTerminal(quoteFor));
            }

            forEachStep.AppendChildren(VisitFor_decl(context.for_decl()));

            var quoteFor2 = context.RQUOTE();
            if (quoteFor2 != null)
            {
                forEachStep.AppendChildren(VisitTerminal(quoteFor2));
            }

            var compositeStep = new CompositeStep();

            var bracketBegin = context.LBRACE();
            if (bracketBegin != null)
            {
                compositeStep.AppendChildren(VisitTerminal(bracketBegin));
            }

            foreach (var subCmd in context.cmd())
            {
                var cmdResult = subCmd.Accept(this);
                if (cmdResult != null)
                { 
                    compositeStep.AppendChildren(cmdResult);
                }
            }

            var bracketClose = context.RBRACE();
            if (bracketClose != null)
            {
                compositeStep.AppendChildren(VisitTerminal(bracketClose));
            }

            forEachStep.AppendChildren(compositeStep);

            return forEachStep;
        }

        /// <summary>
        /// Builds a command named by the ID element and adds parenthesis operators created directly
        /// as LEFT_PAREN and RIGHT_PAREN. The CommandStepParameter is added only when there is at
        /// least one argument, unlike VisitSwitch_cond_func_call and VisitCmd_1khz, which always
        /// add one.
        /// </summary>
        public override IElement VisitCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            var methodStep = syntaxBuilder
                .CreateCommand(context.ID().Accept(this));

            var leftParen = context.LQUOTE();
            if (leftParen != null)
            {
                methodStep.AppendChildren(AntlrConverter.CreateOperator(
                    OperatorId.LEFT_PAREN, leftParen));
            }

            var cmdArgs = context.cmd_arg();
            if (cmdArgs.Length > 0)
            {
                var methodArgs = new CommandStepParameter();

                // Arguments are visited in source order and null results are dropped, so the
                // parameter node may end up with fewer children than cmd_arg contexts.
                foreach (var argNode in cmdArgs)
                {
                    var argResult = argNode.Accept(this);

                    if (argResult != null)
                    {
                        methodArgs.AppendChildren(argResult);
                    }
                }

                methodStep.AppendChildren(methodArgs);
            }

            var rightParen = context.RQUOTE();
            if (rightParen != null)
            {
                methodStep.AppendChildren(AntlrConverter.CreateOperator(
                    OperatorId.RIGHT_PAREN, rightParen));
            }

            return methodStep;
        }

        /// <summary>
        /// Same shape as VisitCmd_background: the inner command's element is returned and a repeat
        /// extension built from the STAR and NUMBER tokens is attached to it only when it is an
        /// IStep.
        /// </summary>
        public override IElement VisitCmd_repeat([NotNull] QCodeParser.Cmd_repeatContext context)
        {
            var cmdResult = context.cmd().Accept(this);

            var repeatExpr = syntaxBuilder.CreateRepeatExtension(
                VisitTerminal(context.STAR()),
                VisitTerminal(context.NUMBER()));

            if (cmdResult is IStep)
            {
                ((IStep)cmdResult).AttachExtension(ec, repeatExpr);
            }

            return cmdResult;
        }

        /// <summary>
        /// Builds a bare CommandStep from the simple file element; the AT token and the channel
        /// element are appended only when AT is present.
        /// </summary>
        public override IElement VisitCmd_simple_play([NotNull] QCodeParser.Cmd_simple_playContext context)
        {
            var cmdResult = new CommandStep();

            cmdResult.AppendChildren(VisitSimple_file(context.simple_file()));

            if (context.AT() != null)
            {
                cmdResult.AppendChildren(VisitTerminal(context.AT()));
                cmdResult.AppendChildren(VisitSimple_ch(context.simple_ch()));
            }

            return cmdResult;
        }

        /// <summary>
        /// Turns an ID with an ADD or SUB and a NUMBER into a VarAssignStep whose operator is that
        /// ADD or SUB element. With neither token present, the base visitor's result is returned
        /// instead.
        /// </summary>
        public override IElement VisitCmd_strange_tempo([NotNull] QCodeParser.Cmd_strange_tempoContext context)
        {
            var leftOperand = CreateID_Expr(context.ID());

            IElement opAdd;

            if (context.ADD() != null)
            {
                opAdd = VisitTerminal(context.ADD());
            }
            else if (context.SUB() != null)
            {
                opAdd = VisitTerminal(context.SUB());
            }
            else
            {
                return base.VisitCmd_strange_tempo(context);
            }

            var rightOperand = CreateNumberExpr(context.NUMBER());

            return syntaxBuilder.
                CreateNode<VarAssignStep>(leftOperand, opAdd, rightOperand);
        }

        /// <summary>
        /// SwitchStep children follow source order: SWITCH, left quote, condition, right quote, EQU
        /// and the path list from VisitSwitch_path_list.
        /// </summary>
        public override IElement VisitCmd_switch([NotNull] QCodeParser.Cmd_switchContext context)
        {
            var switchNode = new SwitchStep();

            switchNode.AppendChildren(VisitTerminal(context.SWITCH()));
            switchNode.AppendChildren(VisitTerminal(context.LQUOTE()));
            // simple condition
            switchNode.AppendChildren(context.switch_cond().Accept(this));
            switchNode.AppendChildren(VisitTerminal(context.RQUOTE()));
            switchNode.AppendChildren(VisitTerminal(context.EQU()));

            switchNode.AppendChildren(VisitSwitch_path_list(context.switch_path_list()));

            return switchNode;
        }

        /// <summary>
        /// Postfix unary step: UnaryOperatorExpression(operand, operator) wrapped in a
        /// VarUnaryOperatorStep.
        /// </summary>
        public override IElement VisitCmd_var_unary([NotNull] QCodeParser.Cmd_var_unaryContext context)
        {
            var operand = context.var_lhs().Accept(this);
            var opUnary = VisitUnary_op(context.unary_op());

            var unaryExpr = syntaxBuilder.CreateNode<UnaryOperatorExpression>
                (operand, opUnary);

            return syntaxBuilder.CreateNode<VarUnaryOperatorStep>(unaryExpr);
        }

        /// <summary>
        /// Prefix NOT step: the operator comes before the operand, the reverse of
        /// VisitCmd_var_unary, and the same VarUnaryOperatorStep wrapper is used.
        /// </summary>
        public override IElement VisitCmd_var_unary2([NotNull] QCodeParser.Cmd_var_unary2Context context)
        {
            var opNot = VisitTerminal(context.NOT());
            var operand = context.var_lhs().Accept(this);
            var unaryExpr = syntaxBuilder.CreateNode<UnaryOperatorExpression>
                (opNot, operand);

            return syntaxBuilder.CreateNode<VarUnaryOperatorStep>(unaryExpr);
        }

        /// <summary>
        /// Builds a WhileStep from the WHILE keyword, quotes and condition followed by a
        /// CompositeStep body with its braces. Missing tokens and null results are skipped, and the
        /// body is appended even when it is empty.
        /// </summary>
        public override IElement VisitCmd_while([NotNull] QCodeParser.Cmd_whileContext context)
        {
            IElement tempResult;

            var whileStep = new WhileStep();

            var whileLabel = context.WHILE();
            if (whileLabel != null)
            {
                whileStep.AppendChildren(AntlrConverter.CreateKeyWord(whileLabel, _currentSection));
            }

            var lquote = context.LQUOTE();
            if (lquote != null)
            {
                whileStep.AppendChildren(VisitTerminal(lquote));
            }


            if (context.cond_expr() != null)
            {
                if ((tempResult = context.cond_expr().Accept(this)) != null)
                {
                    whileStep.AppendChildren(tempResult);
                }
            }

            var rquote = context.RQUOTE();
            if (rquote != null)
            {
                whileStep.AppendChildren(VisitTerminal(rquote));
            }
            var composite = new CompositeStep();

            var lbrace = context.LBRACE();
            if (lbrace != null)
            {
                composite.AppendChildren(VisitTerminal(lbrace));
            }


            foreach (var subCmd in context.cmd())
            {
                if (subCmd != null)
                {
                    if ((tempResult = subCmd.Accept(this)) != null)
                    {
                        composite.AppendChildren(tempResult);
                    }
                }
            }

            var rbrace = context.RBRACE();
            if (rbrace != null)
            {
                composite.AppendChildren(VisitTerminal(rbrace));
            }

            whileStep.AppendChildren(composite);


            return whileStep;
        }

        /// <summary>
        /// Braced command list used as a conditional target. Every command's result is appended as
        /// returned, with no null check on it.
        /// </summary>
        public override IElement VisitCond_target_cmds([NotNull] QCodeParser.Cond_target_cmdsContext context)
        {
            var compositeStep = new CompositeStep();

            compositeStep.AppendChildren(VisitTerminal(context.LBRACE()));

            foreach (var item in context.cmd())
            {
                compositeStep.AppendChildren(item.Accept(this));
            }

            compositeStep.AppendChildren(VisitTerminal(context.RBRACE()));

            return compositeStep;
        }

        /// <summary>
        /// A target given by name becomes a command built from the ID alone, with no argument or
        /// parenthesis children.
        /// </summary>
        public override IElement VisitCond_target_name([NotNull] QCodeParser.Cond_target_nameContext context)
        {
            return syntaxBuilder
                .CreateCommand(VisitTerminal(context.ID()));
        }

        /// <summary>
        /// The core, envelope, memory, SPI flash and LED string sections share file_option_stmt,
        /// handled by VisitFile_option_stmt.
        /// </summary>
        public override IElement VisitCore_section([NotNull] QCodeParser.Core_sectionContext context)
        {
            return EnterSection(SectionId.CORE, context.CORE_SECTION(), context.file_option_stmt());
        }

        public override IElement VisitEnvelope_section([NotNull] QCodeParser.Envelope_sectionContext context)
        {
            return EnterSection(SectionId.ENVELOPE_FILE, context.ENVELOPE_SECTION(), context.file_option_stmt());
        }

        /// <summary>
        /// Builds a LoopExpression in source order: loop variable, IN keyword, left bracket, start
        /// value, FROM_TO token, end value, right bracket and an optional STEP keyword with its
        /// value. With a step the expression has nine children, without one seven.
        /// </summary>
        public override IElement VisitFor_decl([NotNull] QCodeParser.For_declContext context)
        {
            var forDecl = new LoopExpression();

            // var i
            forDecl.AppendChildren(CreateID_Expr(context.ID()));

            // in
            forDecl.AppendChildren(AntlrConverter.CreateKeyWord(context.IN(), _currentSection));


            // left_bracket
            forDecl.AppendChildren(AntlrConverter.CreateOperator(OperatorId.LEFT_BRACKET,
                context.LBRACKET()));

            // begin
            forDecl.AppendChildren(VisitFor_id_num(context.for_id_num().First()));

            // <=
            forDecl.AppendChildren(VisitTerminal(context.FROM_TO()));

            // end
            forDecl.AppendChildren(VisitFor_id_num(context.for_id_num().Last()));

            // right_bracket
            forDecl.AppendChildren(AntlrConverter.CreateOperator(OperatorId.RIGHT_BRACKET,
                context.RBRACKET()));

            // The step value may be an identifier or a signed number; a negative step becomes a
            // UnaryOperatorExpression through VisitSigned_number.
            if (context.STEP() != null)
            {
                // step
                forDecl.AppendChildren(AntlrConverter.CreateKeyWord(context.STEP(), _currentSection));

                // num
                forDecl.AppendChildren(VisitFor_step_id_num(context.for_step_id_num()));
            }

            return forDecl;
        }

        /// <summary>
        /// Loop bound: an ID becomes an identifier operand and a NUMBER a number operand; otherwise
        /// the base visitor's result is returned.
        /// </summary>
        public override IElement VisitFor_id_num([NotNull] QCodeParser.For_id_numContext context)
        {
            if (context.ID() != null)
            {
                return CreateID_Expr(context.ID());
            }
            else if (context.NUMBER() != null)
            {
                return CreateNumberExpr(context.NUMBER());
            }

            return base.VisitFor_id_num(context);
        }

        public override IElement VisitFor_step_id_num([NotNull] QCodeParser.For_step_id_numContext context)
        {
            if (context.ID() != null)
            {
                return CreateID_Expr(context.ID());
            }
            else if (context.signed_number() != null)
            {
                return VisitSigned_number(context.signed_number());
            }

            return base.VisitFor_step_id_num(context);
        }

        public override IElement VisitMemory_section([NotNull] QCodeParser.Memory_sectionContext context)
        {
            return EnterSection(SectionId.MEMORY, context.MEMORY_SECTION(), context.file_option_stmt());
        }

        /// <summary>
        /// The base visit walks every child of the file, and AggregateResult collects the returned
        /// sections into one Node. Its children are then moved into a new Tree, which is empty when
        /// no section was returned.
        /// </summary>
        public override IElement VisitFile([NotNull] QCodeParser.FileContext context)
        {
            Node oldRoot = base.VisitFile(context) as Node;
            Tree result = new Tree();

            if (oldRoot != null)
            {
                foreach (var item in oldRoot.Children)
                {
                    result.AppendChildren(item);
                }
            }

            return result;
        }

        /// <summary>
        /// With EQU the statement is key, operator and value, and the value ID is made into a
        /// FileNameToken directly instead of going through VisitTerminal. Without EQU the single ID
        /// is treated as a file name.
        /// </summary>
        public override IElement VisitFile_option_stmt([NotNull] QCodeParser.File_option_stmtContext context)
        {
            if (context.EQU() != null)
            {
                var keyNode = VisitTerminal(context.ID(0));
                var opNode = VisitTerminal(context.EQU());
                var valueNode = CreateFileNameToken(context.ID(1));

                return syntaxBuilder.CreateFileStatement(keyNode, opNode, valueNode);
            }

            var lonelyToken = CreateFileNameToken(context.ID(0));

            return syntaxBuilder.CreateFileStatement(lonelyToken);
        }

        /// <summary>
        /// A file statement holds only the file name token, built from the ID text.
        /// </summary>
        public override IElement VisitFile_stmt([NotNull] QCodeParser.File_stmtContext context)
        {
            return syntaxBuilder.CreateFileStatement(CreateFileNameToken(context.ID()));
        }

        public override IElement VisitId_num([NotNull] QCodeParser.Id_numContext context)
        {
            if (context.ID() != null)
            {
                return CreateID_Expr(context.ID());
            }
            else if (context.NUMBER() != null)
            {
                return CreateNumberExpr(context.NUMBER());
            }

            return base.VisitId_num(context);
        }

        /// <summary>
        /// Builds a RegTupleExpression from an opening bracket or quote, each port id as an
        /// IDENTIFIER operand, and a closing bracket or quote. Opening and closing tokens are
        /// chosen independently, and ids whose visit returns null are skipped.
        /// </summary>
        public override IElement VisitId_pair_expr([NotNull] QCodeParser.Id_pair_exprContext context)
        {
            var pairExpr = new RegTupleExpression();

            if (context.LBRACKET() != null)
            {
                pairExpr.AppendChildren(VisitTerminal(context.LBRACKET()));
            }
            else if (context.LQUOTE() != null)
            {
                pairExpr.AppendChildren(VisitTerminal(context.LQUOTE()));
            }
      
            foreach (var idNode in context.id_port())
            {
                var exprResult = idNode.Accept(this);

                if (exprResult != null)
                {
                    pairExpr.AppendChildren(new PrimitiveExpression(
                        OperandId.IDENTIFIER,exprResult));
                }
            }

            if (context.RBRACKET() != null)
            {
                pairExpr.AppendChildren(VisitTerminal(context.RBRACKET()));
            }
            else if (context.RQUOTE() != null)
            {
                pairExpr.AppendChildren(VisitTerminal(context.RQUOTE()));
            }


            return pairExpr;
        }

        public override IElement VisitInput_state_up_path([NotNull] QCodeParser.Input_state_up_pathContext context)
        {
            return CreateID_Expr(context.ID());
        }

        public override IElement VisitInput_state_exp0_section([NotNull] QCodeParser.Input_state_exp0_sectionContext context)
        {
            return EnterSection(SectionId.INPUT_STATE_EXP0, context.INPUT_STATE_EXP0_SECTION(),
                context.input_state_stmt());
        }

        public override IElement VisitInput_state_exp1_section([NotNull] QCodeParser.Input_state_exp1_sectionContext context)
        {
            return EnterSection(SectionId.INPUT_STATE_EXP1, context.INPUT_STATE_EXP1_SECTION(),
                context.input_state_stmt());
        }

        public override IElement VisitInput_state_exp2_section([NotNull] QCodeParser.Input_state_exp2_sectionContext context)
        {
            return EnterSection(SectionId.INPUT_STATE_EXP2, context.INPUT_STATE_EXP2_SECTION(),
                context.input_state_stmt());
        }

        public override IElement VisitInput_state_exp3_section([NotNull] QCodeParser.Input_state_exp3_sectionContext context)
        {
            return EnterSection(SectionId.INPUT_STATE_EXP3, context.INPUT_STATE_EXP3_SECTION(),
                context.input_state_stmt());
        }

        /// <summary>
        /// Unlike EnterSection, this uses a keyword token as the section name rather than a
        /// SectionNameToken, and resets _currentSection to UNKNOWN afterwards. Each statement's
        /// result is appended without a null check.
        /// </summary>
        public override IElement VisitInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context)
        {
            _currentSection = SectionId.INPUT_STATE;

            var sectionNameToken = AntlrConverter.CreateKeyWord
                (context.INPUT_STATE_SECTION(), _currentSection);

            var section = syntaxBuilder.CreateSection
                (sectionNameToken, SectionId.INPUT_STATE);

            foreach (var subStmt in context.input_state_stmt())
            {
                section.AppendChildren(VisitInput_state_stmt(subStmt));
            }

            _currentSection = SectionId.UNKNOWN;

            return section;
        }

        /// <summary>
        /// A state statement is an ID, a colon and an optional list of paths. With no paths it is
        /// ExpressionAssignStatement(id, colon); otherwise the paths are collected into an
        /// ArrayExpression as the third child. Each path is visited through Accept, reaching the
        /// up, up/down or down path visitor.
        /// </summary>
        public override IElement VisitInput_state_stmt([NotNull] QCodeParser.Input_state_stmtContext context)
        {
            var idToken = VisitTerminal(context.ID());
            var colonToken = VisitTerminal(context.COLON());
            var arrayItems = context.input_state_path();

            if (arrayItems.Length == 0)
            {
                return syntaxBuilder.CreateNode<ExpressionAssignStatement>
                    (idToken, colonToken);
            }
            else
            {
                var pathArray = new ArrayExpression();

                foreach (var arrayItem in arrayItems)
                {
                    pathArray.AppendChildren(arrayItem.Accept(this));
                }

                return syntaxBuilder.CreateNode<ExpressionAssignStatement>
                    (idToken, colonToken, pathArray);
            }
        }

        /// <summary>
        /// Up/down path: BinaryOperatorExpression(up id, slash, down id). A down-only path becomes
        /// a UnaryOperatorExpression with the slash first.
        /// </summary>
        public override IElement VisitInput_state_updown_path([NotNull] QCodeParser.Input_state_updown_pathContext context)
        {
            var opSlash = VisitTerminal(context.SLASH());
            var upPath = CreateID_Expr(context.ID(0));
            var downPath = CreateID_Expr(context.ID(1));

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>(upPath,opSlash,downPath);
        }

        public override IElement VisitInstrument_section([NotNull] QCodeParser.Instrument_sectionContext context)
        {
            return EnterSection(SectionId.INSTRUMENT_FILE, context.INSTRUMENT_SECTION(), context.voice_file());
        }

        public override IElement VisitInupt_state_down_path([NotNull] QCodeParser.Inupt_state_down_pathContext context)
        {
            var opSlash = VisitTerminal(context.SLASH());
            var downPath = CreateID_Expr(context.ID());

            return syntaxBuilder.CreateNode<UnaryOperatorExpression>(opSlash,downPath);
        }

        /// <summary>
        /// Bracketed IO array. All option assignments are appended before all option pins, so their
        /// relative source order is not kept when the two are mixed.
        /// </summary>
        public override IElement VisitIo_array([NotNull] QCodeParser.Io_arrayContext context)
        {
            var arrayExpr = new ArrayExpression();

            arrayExpr.AppendChildren(VisitTerminal(context.LBRACKET()));

            foreach (var assignNode in context.io_option_assign())
            {
                arrayExpr.AppendChildren(assignNode.Accept(this));
            }

            foreach (var pinNode in context.io_option_pin())
            { 
                arrayExpr.AppendChildren(pinNode.Accept(this));
            }

            arrayExpr.AppendChildren(VisitTerminal(context.RBRACKET()));

            return arrayExpr;
        }

        public override IElement VisitIo_expander_section([NotNull] QCodeParser.Io_expander_sectionContext context)
        {
            return EnterSection(SectionId.IO_EXPANDER, context.IO_EXPANDER_SECTION(),
                context.io_expander_stmt());
        }

        /// <summary>
        /// The single option value is wrapped in a plain Node before being passed as the option
        /// statement's value, and EQU is turned into an EQUAL operator directly.
        /// </summary>
        public override IElement VisitIo_expander_option_stmt([NotNull] QCodeParser.Io_expander_option_stmtContext context)
        {
            var valueNode = new Node();

            valueNode.AppendChildren(VisitIo_expander_option_value(context.io_expander_option_value()));

            return syntaxBuilder.CreateOptionStatement(VisitTerminal(context.ID()),
                AntlrConverter.CreateOperator(OperatorId.EQUAL, context.EQU()), valueNode);
        }

        /// <summary>
        /// Matrix declaration: ID = pins * pins becomes ExpressionAssignStatement(id, EQU,
        /// BinaryOperatorExpression(left pins, STAR, right pins)).
        /// </summary>
        public override IElement VisitIo_expander_matrix_stmt([NotNull] QCodeParser.Io_expander_matrix_stmtContext context)
        {
            var declId = VisitTerminal(context.ID());
            var op1 = VisitTerminal(context.EQU());

            var leftExpr = VisitIo_expander_pin_array(context.io_expander_pin_array(0));

            var mulOp = VisitTerminal(context.STAR());

            var rightExpr = VisitIo_expander_pin_array(context.io_expander_pin_array(1));

            var mulExpr = syntaxBuilder.CreateNode<BinaryOperatorExpression>
                (leftExpr, mulOp, rightExpr);

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(declId, op1, mulExpr);
        }

        /// <summary>
        /// GND and VDD become identifier operands and PIN a bit operand; a pin item with none of
        /// these adds nothing, so the array can be shorter than the source list. No brackets are
        /// stored in this array.
        /// </summary>
        public override IElement VisitIo_expander_pin_array([NotNull] QCodeParser.Io_expander_pin_arrayContext context)
        {
            var pinArray = new ArrayExpression();

            foreach (var pinItem in context.io_option_pin())
            {
                if (pinItem.GND() != null)
                {
                    pinArray.AppendChildren(CreateID_Expr(pinItem.GND()));
                }
                else if (pinItem.VDD() != null)
                {
                    pinArray.AppendChildren(CreateID_Expr(pinItem.VDD()));
                }
                else if (pinItem.PIN() != null)
                {
                    pinArray.AppendChildren(new PrimitiveExpression(OperandId.IDENTIFIER_BIT,
                        VisitTerminal(pinItem.PIN())));
                }
            }

            return pinArray;
        }

        /// <summary>
        /// Pin setting: PIN = [assignments] as an ExpressionAssignStatement whose value is the
        /// bracketed array from VisitIo_expander_setting_array.
        /// </summary>
        public override IElement VisitIo_expander_pin_setting_stmt([NotNull] QCodeParser.Io_expander_pin_setting_stmtContext context)
        {
            var pinExpr = VisitTerminal(context.PIN());
            var opAssign = VisitTerminal(context.EQU());
            var configExpr = context.io_expander_setting_array().Accept(this);

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(pinExpr, opAssign, configExpr);
        }

        public override IElement VisitIo_expander_setting_array([NotNull] QCodeParser.Io_expander_setting_arrayContext context)
        {
            var values = new ArrayExpression();

            values.AppendChildren(VisitTerminal(context.LBRACKET()));

            foreach (var item in context.io_option_assign())
            {
                values.AppendChildren(item.Accept(this));
            }

            values.AppendChildren(VisitTerminal(context.RBRACKET()));

            return values;
        }

        /// <summary>
        /// Key, colon and value become a BinaryOperatorExpression. A PIN value is wrapped as an
        /// IDENTIFIER operand here, while a PIN key is a bit operand through CreatePIN_Expr. When
        /// the value has none of ID, PIN or NUMBER, optValue stays null and is passed as the right
        /// operand.
        /// </summary>
        public override IElement VisitIo_option_assign([NotNull] QCodeParser.Io_option_assignContext context)
        {
            var optKey = VisitIo_option_assign_key(context.io_option_assign_key());
            var opColon = VisitTerminal(context.COLON());

            IElement optValue = null;

            if (context.io_option_assign_value().ID() != null)
            {
                optValue = CreateID_Expr(context.io_option_assign_value().ID());
            }
            else if (context.io_option_assign_value().PIN() != null)
            {
                optValue = CreateID_Expr(context.io_option_assign_value().PIN());
            }
            else if (context.io_option_assign_value().NUMBER() != null)
            {
                optValue = CreateNumberExpr(context.io_option_assign_value().NUMBER());
            }

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>(optKey, opColon, optValue);
        }

        /// <summary>
        /// ID and PORT keys become identifiers and PIN keys bit identifiers; any other key goes to
        /// the base visitor.
        /// </summary>
        public override IElement VisitIo_option_assign_key([NotNull] QCodeParser.Io_option_assign_keyContext context)
        {
            if (context.ID() != null)
            {
                return CreateID_Expr(context.ID());
            }
            else if (context.PORT() != null)
            {
                return CreateID_Expr(context.PORT());
            }
            else if (context.PIN() != null)
            {
                return CreatePIN_Expr(context.PIN());
            }

            return base.VisitIo_option_assign_key(context);
        }

        /// <summary>
        /// Same mapping as the GND, VDD and PIN branches in VisitIo_expander_pin_array, with the
        /// base visitor as fallback when none is present.
        /// </summary>
        public override IElement VisitIo_option_pin([NotNull] QCodeParser.Io_option_pinContext context)
        {
            if (context.PIN() != null)
            {
                return new PrimitiveExpression
                    (OperandId.IDENTIFIER_BIT, VisitTerminal(context.PIN()));
            }
            else if (context.GND() != null)
            {
                return CreateID_Expr(context.GND());
            }
            else if (context.VDD() != null)
            {
                return CreateID_Expr(context.VDD());
            }

            return base.VisitIo_option_pin(context);
        }

        public override IElement VisitIo_section([NotNull] QCodeParser.Io_sectionContext context)
        {
            return EnterSection(SectionId.IO, context.IO_SECTION(), context.io_stmt());
        }

        /// <summary>
        /// The target is taken from whichever of ID, PIN or PORT is present, through VisitTerminal,
        /// so its element type depends on that token and on the current section. If none is
        /// present, id stays null and is passed on as the first child.
        /// </summary>
        public override IElement VisitIo_stmt_array([NotNull] QCodeParser.Io_stmt_arrayContext context)
        {
            IElement id = null;

            if (context.id_or_pin().ID() != null)
            {
                id = VisitTerminal(context.id_or_pin().ID());
            }
            else if (context.id_or_pin().PIN() != null)
            {
                id = VisitTerminal(context.id_or_pin().PIN());
            }
            else if (context.id_or_pin().PORT() != null)
            {
                id = VisitTerminal(context.id_or_pin().PORT());
            }

            IElement stmt = VisitTerminal(context.EQU());

            IElement array = VisitIo_array(context.io_array());

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(id, stmt, array);
        }

        /// <summary>
        /// Two-dimensional IO declaration: target = array * array, stored as an
        /// ExpressionAssignStatement whose value is a BinaryOperatorExpression on the STAR element.
        /// </summary>
        public override IElement VisitIo_stmt_array2D([NotNull] QCodeParser.Io_stmt_array2DContext context)
        {
            IElement id = null;

            if (context.id_or_pin().ID() != null)
            {
                id = VisitTerminal(context.id_or_pin().ID());
            }
            else if (context.id_or_pin().PIN() != null)
            {
                id = VisitTerminal(context.id_or_pin().PIN());
            }
            else if (context.id_or_pin().PORT() != null)
            {
                id = VisitTerminal(context.id_or_pin().PORT());
            }

            IElement stmt = VisitTerminal(context.EQU());

            IElement left = VisitIo_array(context.io_array(0));

            IElement op = VisitTerminal(context.STAR());

            IElement right = VisitIo_array(context.io_array(1));

            IElement mul = syntaxBuilder.CreateNode<BinaryOperatorExpression>(left,op,right);

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(id, stmt, mul);
        }

        /// <summary>
        /// Simple IO option: the value is an identifier or number operand, or null when neither
        /// token is present.
        /// </summary>
        public override IElement VisitIo_stmt_simple_option([NotNull] QCodeParser.Io_stmt_simple_optionContext context)
        {
            IElement id = null;

            if (context.id_or_pin().ID() != null)
            {
                id = VisitTerminal(context.id_or_pin().ID());
            }
            else if (context.id_or_pin().PIN() != null)
            {
                id = VisitTerminal(context.id_or_pin().PIN());
            }
            else if (context.id_or_pin().PORT() != null)
            {
                id = VisitTerminal(context.id_or_pin().PORT());
            }

            IElement stmt = VisitTerminal(context.EQU());

            PrimitiveExpression core = null;

            if (context.id_or_number().ID() != null)
            {
                core = CreateID_Expr(context.id_or_number().ID());
            }
            else if (context.id_or_number().NUMBER() != null)
            {
                core = CreateNumberExpr(context.id_or_number().NUMBER());
            }

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(id, stmt, core);
        }

        public override IElement VisitIopin_assign_stmt([NotNull] QCodeParser.Iopin_assign_stmtContext context)
        {
            var dclId = VisitTerminal(context.ID());
            var op = VisitTerminal(context.EQU());
            // The right side is visited through Accept, which reaches the matching iopin_rhs
            // visitor: identifier, matrix, mode list or number.
            var rhs = context.iopin_rhs().Accept(this);

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(dclId, op, rhs);
        }

        /// <summary>
        /// An IO pin statement with only an ID becomes a Statement holding that one token.
        /// </summary>
        public override IElement VisitIopin_id_stmt([NotNull] QCodeParser.Iopin_id_stmtContext context)
        {
            var idToken = VisitTerminal(context.ID());

            return syntaxBuilder.CreateNode<Statement>(idToken);
        }

        /// <summary>
        /// Unbracketed list of mode identifiers; VisitIopin_rhs_mode wraps several of these in one
        /// bracketed array, which gives nested arrays.
        /// </summary>
        public override IElement VisitIopin_mode([NotNull] QCodeParser.Iopin_modeContext context)
        {
            var exprResult = new ArrayExpression();

            foreach (var token in context.ID())
            {
                exprResult.AppendChildren(CreateID_Expr(token));
            }

            return exprResult;
        }

        public override IElement VisitIopin_rhs_id([NotNull] QCodeParser.Iopin_rhs_idContext context)
        {
            return CreateID_Expr(context.ID());
        }

        /// <summary>
        /// NUMBER * NUMBER becomes a BinaryOperatorExpression of two number operands on the STAR
        /// element.
        /// </summary>
        public override IElement VisitIopin_rhs_matrix([NotNull] QCodeParser.Iopin_rhs_matrixContext context)
        {
            var left = CreateNumberExpr(context.NUMBER(0));
            var op = VisitTerminal(context.STAR());
            var right = CreateNumberExpr(context.NUMBER(1));

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>(left, op, right);
        }

        public override IElement VisitIopin_rhs_mode([NotNull] QCodeParser.Iopin_rhs_modeContext context)
        {
            var modeArray = new ArrayExpression();

            modeArray.AppendChildren(VisitTerminal(context.LBRACKET()));

            foreach (var item in context.iopin_mode())
            {
                modeArray.AppendChildren(VisitIopin_mode(item));
            }

            modeArray.AppendChildren(VisitTerminal(context.RBRACKET()));

            return modeArray;
        }

        public override IElement VisitIopin_rhs_num([NotNull] QCodeParser.Iopin_rhs_numContext context)
        {
            return CreateNumberExpr(context.NUMBER());
        }

        public override IElement VisitIopin_section([NotNull] QCodeParser.Iopin_sectionContext context)
        {
            return EnterSection(SectionId.IO_PIN, context.IOPIN_SECTION(),
                context.iopin_stmt());
        }

        /// <summary>
        /// IR receive path: a Statement holding the path name token, the colon and each command
        /// result in source order, with no null check on the commands.
        /// </summary>
        public override IElement VisitIr_receive_path([NotNull] QCodeParser.Ir_receive_pathContext context)
        {
            var methodIrReceive = new Statement();

            methodIrReceive.AppendChildren(VisitTerminal(context.IR_PATH_NAME()));
            methodIrReceive.AppendChildren(VisitTerminal(context.COLON()));
            foreach (var item in context.cmd())
            {
                methodIrReceive.AppendChildren(item.Accept(this));
            }
            return methodIrReceive;
        }

        public override IElement VisitIr_receive_section([NotNull] QCodeParser.Ir_receive_sectionContext context)
        {
            return EnterSection(SectionId.IR_RECEIVE, context.IR_RECEIVE_SECTION(), context.ir_receive_path());
        }

        public override IElement VisitMacro_section([NotNull] QCodeParser.Macro_sectionContext context)
        {
            return EnterSection(SectionId.MACRO, context.MACRO_SECTION(), context.path());
        }

        /// <summary>
        /// Mark statement: id, colon and an ArrayExpression of target identifiers, built as an
        /// ExpressionAssignStatement. The array is present even when it has no targets.
        /// </summary>
        public override IElement VisitMark_stmt([NotNull] QCodeParser.Mark_stmtContext context)
        {
            var id = VisitTerminal(context.ID());
            var colon = VisitTerminal(context.COLON());
            var array = new ArrayExpression();

            foreach (var targetId in context.target_path())
            {
                array.AppendChildren(VisitTarget_path(targetId));
            }

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(id, colon, array);
        }

        /// <summary>
        /// The melody database and touch key sections hold plain file statements, each built as a
        /// file statement from one FileNameToken.
        /// </summary>
        public override IElement VisitMdb_section([NotNull] QCodeParser.Mdb_sectionContext context)
        {
            return EnterSection(SectionId.MELODY_DATABASE, context.MDB_SECTION(), context.file_stmt());
        }

        public override IElement VisitMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context)
        {
            return EnterSection(SectionId.MELODYMARK_STATE, context.MELODYMARK_STATE_SECTION(), context.mark_stmt());
        }

        public override IElement VisitMusic_file_section([NotNull] QCodeParser.Music_file_sectionContext context)
        {
            return EnterSection(SectionId.MUSIC_FILE, context.MUSIC_SECTION(), context.voice_file());
        }

        public override IElement VisitNoteon_section([NotNull] QCodeParser.Noteon_sectionContext context)
        {
            return EnterSection(SectionId.NOTEON_STATE, context.NOTEON_SECTION(), context.mark_stmt());
        }

        /// <summary>
        /// The option name goes through VisitTerminal and EQU becomes an EQUAL operator directly.
        /// When option_assign_value is absent, null is passed as the option statement's value.
        /// </summary>
        public override IElement VisitOption_assign([NotNull] QCodeParser.Option_assignContext context)
        {
            var option = context.ID().Accept(this);
            var opEqu = AntlrConverter.CreateOperator(OperatorId.EQUAL, context.EQU());
            IElement value = null;
            var valueNode = context.option_assign_value();

            if (valueNode != null)
            {
                value = valueNode.Accept(this);
            }

            return syntaxBuilder.CreateOptionStatement(option, opEqu, value);
        }

        /// <summary>
        /// Gathers a value list into a plain Node of alternating value and separator elements. A
        /// first value of the signed-int form contributes its sign token, if any, and its NUMBER
        /// token as separate elements, not as a number expression.
        /// </summary>
        public override IElement VisitOption_assign_multivalue([NotNull] QCodeParser.Option_assign_multivalueContext context)
        {
            var optionValues = new Node();

            // The as-cast gives null for every other form of the first value, which is then
            // visited through Accept.
            var optionValueWithSign = context.option_value(0) as QCodeParser.Option_value_signed_intContext;

            if (optionValueWithSign != null)
            {
                if (optionValueWithSign.SUB() != null)
                {
                    optionValues.AppendChildren(VisitTerminal(optionValueWithSign.SUB()));
                }
                else if (optionValueWithSign.ADD() != null)
                {
                    optionValues.AppendChildren(VisitTerminal(optionValueWithSign.ADD()));
                }

                optionValues.AppendChildren(VisitTerminal(optionValueWithSign.NUMBER()));
            }
            else
            {
                optionValues.AppendChildren(context.option_value(0).Accept(this));
            }

            // option_value(0) is handled above. funcIndex points at the value after the separator:
            // ADD(i-1) is followed by option_value(i). All the ADD pairs are read first, then all
            // the COMMA pairs, and the count carries on from the ADD loop. For example, "a+b,c"
            // gives ADD(0) then value 1, and COMMA(0) then value 2.
            int funcIndex = 1;
            ITerminalNode funcNode;
            // The loop stops at the first missing ADD. For three values joined by two ADD tokens
            // it reads ADD(0) with value 1 and ADD(1) with value 2, and leaves with funcIndex at
            // 3. A value whose visit returns null is dropped while its ADD element stays.
            while ((funcNode = context.ADD(funcIndex - 1)) != null)
            {
                optionValues.AppendChildren(VisitTerminal(funcNode));

                Antlr4.Runtime.ParserRuleContext valueNode;
                if ((valueNode = context.option_value(funcIndex)) != null)
                {
                    IElement valueResult;
                    if ((valueResult = valueNode.Accept(this)) != null)
                    {
                        optionValues.AppendChildren(valueResult);
                    }
                }

                funcIndex++;
            }

            // The COMMA tokens are counted from zero, while the value index carries on from
            // funcIndex.
            int commaIndex = 0;
            // Continuing the count: after one ADD, funcIndex enters at 2, so with two COMMA tokens
            // COMMA(0) takes value 2 and COMMA(1) takes value 3.
            while ((funcNode = context.COMMA(commaIndex)) != null)
            {
                optionValues.AppendChildren(VisitTerminal(funcNode));

                Antlr4.Runtime.ParserRuleContext valueNode;
                if ((valueNode = context.option_value(funcIndex)) != null)
                {
                    IElement valueResult;
                    if ((valueResult = valueNode.Accept(this)) != null)
                    {
                        optionValues.AppendChildren(valueResult);
                    }
                }

                funcIndex++;
                commaIndex++;
            }

            return optionValues;
        }

        /// <summary>
        /// Block form: the option value is the declared name and each sub-assignment is collected
        /// into a plain Node between LEFT_BRACE and RIGHT_BRACE operators created directly.
        /// </summary>
        public override IElement VisitOption_assign_substmt([NotNull] QCodeParser.Option_assign_substmtContext context)
        {
            var id = context.option_value().Accept(this);
            var lb = AntlrConverter.CreateOperator(OperatorId.LEFT_BRACE, context.LBRACE());
            var value = new Node();

            foreach (var item in context.option_sub_assign())
            {
                value.AppendChildren(item.Accept(this));
            }
            var rb = AntlrConverter.CreateOperator(OperatorId.RIGHT_BRACE, context.RBRACE());

            return syntaxBuilder.CreateSubDeclarationStatement(id, lb, value, rb);
        }

        /// <summary>
        /// Visits its options with _currentSection set to OPTION, so sub-assignment keys created in
        /// VisitOption_sub_assign are tagged OPTION. The section is reset to UNKNOWN afterwards,
        /// unlike sections built through EnterSection.
        /// </summary>
        public override IElement VisitOption_section([NotNull] QCodeParser.Option_sectionContext context)
        {
            _currentSection = SectionId.OPTION;

            var sectionNameToken = AntlrConverter.CreateKeyWord
                (context.OPTION_SECTION(), _currentSection);

            var section = syntaxBuilder.CreateSection
                (sectionNameToken, SectionId.OPTION);

            foreach (var option in context.option_assign())
            {
                section.AppendChildren(option.Accept(this));
            }

            _currentSection = SectionId.UNKNOWN;

            return section;
        }

        /// <summary>
        /// The sub-option key is turned into a keyword tagged with the current section rather than
        /// a plain token, with EQU as an EQUAL operator and the visited value.
        /// </summary>
        public override IElement VisitOption_sub_assign([NotNull] QCodeParser.Option_sub_assignContext context)
        {
            var value = context.option_value().Accept(this);

            return syntaxBuilder.CreateOptionStatement(
                AntlrConverter.CreateKeyWord(context.ID(), _currentSection),
                AntlrConverter.CreateOperator(OperatorId.EQUAL, context.EQU()), value);
        }

        public override IElement VisitOutput_state_exp0_section([NotNull] QCodeParser.Output_state_exp0_sectionContext context)
        {
            return EnterSection(SectionId.OUTPUT_STATE_EXP0, context.OUTPUT_STATE_EXP0_SECTION(), context.output_state_stmt());
        }

        public override IElement VisitOutput_state_exp1_section([NotNull] QCodeParser.Output_state_exp1_sectionContext context)
        {
            return EnterSection(SectionId.OUTPUT_STATE_EXP1, context.OUTPUT_STATE_EXP1_SECTION(), context.output_state_stmt());
        }

        public override IElement VisitOutput_state_exp2_section([NotNull] QCodeParser.Output_state_exp2_sectionContext context)
        {
            return EnterSection(SectionId.OUTPUT_STATE_EXP2, context.OUTPUT_STATE_EXP2_SECTION(), context.output_state_stmt());
        }

        public override IElement VisitOutput_state_exp3_section([NotNull] QCodeParser.Output_state_exp3_sectionContext context)
        {
            return EnterSection(SectionId.OUTPUT_STATE_EXP3, context.OUTPUT_STATE_EXP3_SECTION(), context.output_state_stmt());
        }

        /// <summary>
        /// Same shape as VisitInput_state_section: keyword section name, each statement appended as
        /// returned, then _currentSection reset to UNKNOWN.
        /// </summary>
        public override IElement VisitOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context)
        {
            _currentSection = SectionId.OUTPUT_STATE;

            var sectionNameToken = AntlrConverter.CreateKeyWord
                (context.OUTPUT_STATE_SECTION(), _currentSection);

            var section = syntaxBuilder.CreateSection
                (sectionNameToken, SectionId.OUTPUT_STATE);

            foreach (var item in context.output_state_stmt())
            {
                section.AppendChildren(VisitOutput_state_stmt(item));
            }

            _currentSection = SectionId.UNKNOWN;

            return section;
        }

        /// <summary>
        /// With no values it returns a plain Statement(id, colon), unlike VisitInput_state_stmt,
        /// which returns an ExpressionAssignStatement in that case. With values, the id and colon
        /// are followed by an ArrayExpression of the values.
        /// </summary>
        public override IElement VisitOutput_state_stmt([NotNull] QCodeParser.Output_state_stmtContext context)
        {
            var id = VisitTerminal(context.ID());
            var op = VisitTerminal(context.COLON());
            var core = context.output_state_value();

            if (core.Length == 0)
            {
                return syntaxBuilder.CreateNode<Statement>(id, op);
            }
            else
            {
                var pathArray = new ArrayExpression();

                foreach (var arrayItem in core)
                {
                    pathArray.AppendChildren(arrayItem.Accept(this));
                }

                return syntaxBuilder.CreateNode<ExpressionAssignStatement>
                    (id, op, pathArray);
            }
        }

        /// <summary>
        /// Output value: an ID becomes an identifier operand and a NUMBER a number operand;
        /// otherwise the base visitor's result is returned.
        /// </summary>
        public override IElement VisitOutput_state_value([NotNull] QCodeParser.Output_state_valueContext context)
        {
            if (context.ID() != null)
            {
                return CreateID_Expr(context.ID());
            }
            else if (context.NUMBER() != null)
            {
                return CreateNumberExpr(context.NUMBER());
            }

            return base.VisitOutput_state_value(context);
        }

        /// <summary>
        /// PathStatement children: the path name keyword, the colon when present, then each
        /// non-null command result in source order.
        /// </summary>
        public override IElement VisitPath([NotNull] QCodeParser.PathContext context)
        {
            var pathName = VisitPath_name(context.path_name());
            var step = new PathStatement();

            step.AppendChildren(pathName);

            if (context.COLON() != null)
                step.AppendChildren(AntlrConverter.CreateOperator(OperatorId.COLON,
                    context.COLON()));

            foreach (var subCmd in context.cmd())
            {
                var stepResult = subCmd.Accept(this);
                if (stepResult != null)
                {
                    step.AppendChildren(stepResult);
                }
            }

            return step;
        }

        /// <summary>
        /// The keyword is built from the rule's whole text, which can span several tokens, with the
        /// location taken from the rule context rather than from one token.
        /// </summary>
        public override IElement VisitPath_name([NotNull] QCodeParser.Path_nameContext context)
        {
            return AntlrConverter.CreateKeyWord(context.GetText(),
                 AntlrConverter.CreateLocation(context), _currentSection);
        }

        public override IElement VisitPath_section([NotNull] QCodeParser.Path_sectionContext context)
        {
            return EnterSection(SectionId.PATH, context.PATH_SECTION(), context.path());
        }

        /// <summary>
        /// Unbracketed list where IDs become identifiers and PINs bit identifiers; an item with
        /// neither adds nothing.
        /// </summary>
        public override IElement VisitPin_array([NotNull] QCodeParser.Pin_arrayContext context)
        {
            var result = new ArrayExpression();

            foreach (var idNode in context.id_pin())
            {
                if (idNode.ID() != null)
                {
                    result.AppendChildren(CreateID_Expr(idNode.ID()));
                }
                else if (idNode.PIN() != null)
                {
                    result.AppendChildren(new PrimitiveExpression(OperandId.IDENTIFIER_BIT,
                        VisitTerminal(idNode.PIN())));
                }
            }

            return result;
        }

        /// <summary>
        /// Bracketed mask: left bracket, each index as an identifier or number operand, right
        /// bracket.
        /// </summary>
        public override IElement VisitPort_mask_array([NotNull] QCodeParser.Port_mask_arrayContext context)
        {
            var result = new ArrayExpression();

            result.AppendChildren(VisitTerminal(context.LBRACKET()));

            foreach (var idNumNode in context.id_num())
            {
                result.AppendChildren(VisitId_num(idNumNode));
            }

            result.AppendChildren(VisitTerminal(context.RBRACKET()));
            return result;
        }

        public override IElement VisitQfid_section([NotNull] QCodeParser.Qfid_sectionContext context)
        {
            return EnterSection(SectionId.QFID, context.QFID_SECTION(), context.qfid_stmt());
        }

        public override IElement VisitQio_custom_section([NotNull] QCodeParser.Qio_custom_sectionContext context)
        {
            return EnterSection(SectionId.QIO_CUSTOM, context.QIO_CUSTOM_SECTION(), context.qio_stmt());
        }

        /// <summary>
        /// Same as VisitAsm_stmt without the leading ID: braces around raw text tokens, one per
        /// ASM_LINE.
        /// </summary>
        public override IElement VisitQio_stmt([NotNull] QCodeParser.Qio_stmtContext context)
        {
            var result = new Statement();

            result.AppendChildren(VisitTerminal(context.LBRACE()));

            foreach (var token in context.ASM_LINE())
            {
                result.AppendChildren(CreateRawToken(token));
            }

            result.AppendChildren(VisitTerminal(context.RBRACE()));

            return result;
        }

        /// <summary>
        /// Record block: id = [details], with the brackets stored as the first and last children of
        /// the ArrayExpression.
        /// </summary>
        public override IElement VisitRecord_block([NotNull] QCodeParser.Record_blockContext context)
        {
            var id = VisitTerminal(context.ID());
            var op = VisitTerminal(context.EQU());
            var array = new ArrayExpression();

            array.AppendChildren(VisitTerminal(context.LBRACKET()));

            foreach (var blockStmtItem in context.record_detail())
            {
                array.AppendChildren(VisitRecord_detail(blockStmtItem));
            }

            array.AppendChildren(VisitTerminal(context.RBRACKET()));

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(id, op, array);
        }

        public override IElement VisitRecord_detail([NotNull] QCodeParser.Record_detailContext context)
        {
            // If the ID, the colon or the value is missing, an ErrorNode takes the pair's place in
            // the record array instead of a partial expression.
            if (context.ID() == null || context.COLON() == null ||
                context.record_option_value() == null)
            {
                return new ErrorNode();
            }

            var id = CreateID_Expr(context.ID());
            var op = VisitTerminal(context.COLON());
            // The value element is wrapped as an IDENTIFIER operand whatever the value token is.
            var value = new PrimitiveExpression(OperandId.IDENTIFIER,
                VisitRecord_option_value(context.record_option_value()));

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>(id, op, value);
        }

        /// <summary>
        /// Record option: id = value, with the value wrapped as an IDENTIFIER operand in an
        /// ExpressionAssignStatement.
        /// </summary>
        public override IElement VisitRecord_option([NotNull] QCodeParser.Record_optionContext context)
        {
            var id = VisitTerminal(context.ID());
            var op = VisitTerminal(context.EQU());
            var value = VisitRecord_option_value(context.record_option_value());
            var truthValue = new PrimitiveExpression(OperandId.IDENTIFIER, value);

            return syntaxBuilder.CreateNode<ExpressionAssignStatement>(id, op, truthValue);
        }

        public override IElement VisitRecord_section([NotNull] QCodeParser.Record_sectionContext context)
        {
            return EnterSection(SectionId.RECORD, context.RECORD_SECTION(), context.record_stmt());
        }

        public override IElement VisitSentence_section([NotNull] QCodeParser.Sentence_sectionContext context)
        {
            return EnterSection(SectionId.SENTENCE, context.SENTENCE_SECTION(), context.path());
        }

        /// <summary>
        /// Only SUB is checked. A negative number becomes UnaryOperatorExpression(SUB element,
        /// number operand); any other form returns the bare number operand.
        /// </summary>
        public override IElement VisitSigned_number([NotNull] QCodeParser.Signed_numberContext context)
        {
            var number = CreateNumberExpr(context.NUMBER());

            if (context.SUB() != null)
            {
                return syntaxBuilder.CreateNode<UnaryOperatorExpression>
                    (VisitTerminal(context.SUB()), number);
            }

            return number;
        }

        public override IElement VisitSpi_flash_section([NotNull] QCodeParser.Spi_flash_sectionContext context)
        {
            return EnterSection(SectionId.SPI_FLASH, context.SPI_FLASH_SECTION(), context.file_option_stmt());
        }

        public override IElement VisitStorage_variable_section([NotNull] QCodeParser.Storage_variable_sectionContext context)
        {
            // The storage variable and variable sections share variable_stmt, handled by
            // VisitVariable_stmt.
            return EnterSection(SectionId.STORAGE_VARIABLE, context.STORAGE_VARIABLE_SECTION(), context.variable_stmt());
        }

        public override IElement VisitSubroutine_section([NotNull] QCodeParser.Subroutine_sectionContext context)
        {
            return EnterSection(SectionId.SUBROUTINE, context.SUBROUTINE_SECTION(), context.path());
        }

        /// <summary>
        /// An ErrorNode replaces the condition when the port id visit returns null; otherwise the
        /// id is wrapped as an IDENTIFIER operand.
        /// </summary>
        public override IElement VisitSwitch_cond_id([NotNull] QCodeParser.Switch_cond_idContext context)
        {
            var portId = context.id_port().Accept(this);

            if (portId == null)
            {
                return new ErrorNode();
            }

            return new PrimitiveExpression(OperandId.IDENTIFIER, portId);
        }

        /// <summary>
        /// With a mask the result is RegBitValueExpression(id, mask array); without one it is the
        /// plain identifier operand.
        /// </summary>
        public override IElement VisitSwitch_cond_id_port_mask([NotNull] QCodeParser.Switch_cond_id_port_maskContext context)
        {
            var portId = context.id_port().Accept(this);

            if (portId == null)
            {
                return new ErrorNode();
            }

            var idExpr = new PrimitiveExpression(OperandId.IDENTIFIER, portId);

            if (context.port_mask_array() != null)
            {
                var portMask = VisitPort_mask_array(context.port_mask_array());

                return syntaxBuilder.CreateNode<RegBitValueExpression>(idExpr, portMask);
            }
            else
            {
                return idExpr;
            }
        }

        /// <summary>
        /// Switch conditions build the call here instead of through VisitCmd_func_call. The quotes
        /// go through VisitTerminal, and the parameter node is added even when there are no
        /// arguments, so the command's layout is the same for every call. The command is then
        /// wrapped in a MethodInvokeExpression.
        /// </summary>
        public override IElement VisitSwitch_cond_func_call([NotNull] QCodeParser.Switch_cond_func_callContext context)
        {
            var funcCall = context.cmd_func_call();

            var funcNode = syntaxBuilder.CreateCommand(VisitTerminal(funcCall.ID()));
            var argsNode = new CommandStepParameter();

            funcNode.AppendChildren(VisitTerminal(funcCall.LQUOTE()));

            if (funcCall.cmd_arg() != null)
            {
                foreach (var arg in funcCall.cmd_arg())
                {
                    var argResult = arg.Accept(this);

                    if (argResult != null)
                    {
                        argsNode.AppendChildren(argResult);
                    }
                }
            }

            funcNode.AppendChildren(argsNode);

            funcNode.AppendChildren(VisitTerminal(funcCall.RQUOTE()));

            var methodExpr = syntaxBuilder.CreateNode<MethodInvokeExpression>(funcNode);

            return methodExpr;
        }

        /// <summary>
        /// VisitCmd_switch passes switch_path_list() unchecked, so a missing list arrives here as
        /// null and becomes an ErrorNode. Otherwise each ID becomes a PathName between the bracket
        /// tokens.
        /// </summary>
        public override IElement VisitSwitch_path_list([NotNull] QCodeParser.Switch_path_listContext context)
        {
            if (context == null)
            {
                return new ErrorNode();
            }

            var nodeList = new PathNameListNode();

            nodeList.AppendChildren(VisitTerminal(context.LBRACKET()));

            foreach (var id in context.ID())
            {
                var pathNameExpr = syntaxBuilder.CreateNode<PathName>(VisitTerminal(id));
                nodeList.AppendChildren(pathNameExpr);
            }

            nodeList.AppendChildren(VisitTerminal(context.RBRACKET()));

            return nodeList;
        }

        public override IElement VisitSymbol_section([NotNull] QCodeParser.Symbol_sectionContext context)
        {
            return EnterSection(SectionId.SYMBOL, context.SYMBOL_SECTION(), context.symbol_stmt());
        }

        /// <summary>
        /// Symbol statement: the ID and EQU tokens followed by the right-hand value, which is left
        /// out when absent or when its visit returns null.
        /// </summary>
        public override IElement VisitSymbol_stmt([NotNull] QCodeParser.Symbol_stmtContext context)
        {
            var result = new ExpressionAssignStatement();

            result.AppendChildren(VisitTerminal(context.ID()));
            result.AppendChildren(VisitTerminal(context.EQU()));

            if (context.var_rhs() != null)
            {
                var rhsResult = context.var_rhs().Accept(this);
                if (rhsResult != null)
                {
                    result.AppendChildren(rhsResult);
                }
            }

            return result;
        }

        /// <summary>
        /// Bracketed table row; values whose visit returns null are left out, so a row can hold
        /// fewer values than the source.
        /// </summary>
        public override IElement VisitTable_row([NotNull] QCodeParser.Table_rowContext context)
        {
            var row = new ArrayExpression();

            row.AppendChildren(VisitTerminal(context.LBRACKET()));

            foreach (var valueNode in context.table_value())
            {
                var valueResult = VisitTable_value(valueNode);
                if (valueResult != null)
                {
                    row.AppendChildren(valueResult);
                }
            }

            row.AppendChildren(VisitTerminal(context.RBRACKET()));

            return row;
        }


        public override IElement VisitTable_section([NotNull] QCodeParser.Table_sectionContext context)
        {
            return EnterSection(SectionId.TABLE, context.TABLE_SECTION(), context.table_stmt());
        }

        /// <summary>
        /// Table statement: a Statement holding the id, colon and opening brace, one
        /// ArrayExpression per row, and the closing brace.
        /// </summary>
        public override IElement VisitTable_stmt([NotNull] QCodeParser.Table_stmtContext context)
        {
            var result = new Statement();

            result.AppendChildren(VisitTerminal(context.ID()));
            result.AppendChildren(VisitTerminal(context.COLON()));
            result.AppendChildren(VisitTerminal(context.LBRACE()));

            foreach (var tableRow in context.table_row())
            {
                result.AppendChildren(VisitTable_row(tableRow));
            }

            result.AppendChildren(VisitTerminal(context.RBRACE()));

            return result;
        }

        /// <summary>
        /// An ID value becomes an identifier operand; any other value goes to the base visitor.
        /// </summary>
        public override IElement VisitTable_value([NotNull] QCodeParser.Table_valueContext context)
        {
            if (context.ID() != null)
            {
                return CreateID_Expr(context.ID());
            }

            return base.VisitTable_value(context);
        }

        public override IElement VisitTarget_path([NotNull] QCodeParser.Target_pathContext context)
        {
            return CreateID_Expr(context.ID());
        }

        /// <summary>
        /// Chooses an operand kind from the token's runtime type. The tests run in order and the
        /// first match wins, so a type matching several checks gets the earliest kind; for example
        /// a time token that also implemented INumberToken would still map to TIME. A null or
        /// unmatched token gives OperandId.UNKNWON.
        /// </summary>
        private static OperandId GetOperandTypeFromToken(IElement token)
        {
            if (token is ITimeToken)
            {
                return OperandId.TIME;
            }
            else if (token is ChannelToken)
            {
                return OperandId.CHANNEL;
            }
            else if (token is IFrequencyToken)
            {
                return OperandId.FREQ;
            }
            else if (token is INumberToken)
            {
                return OperandId.NUMBER;
            }
            else if (token is FileNameToken)
            {
                return OperandId.FILENAME;
            }
            else if (token is PortToken)
            {
                return OperandId.IDENTIFIER;
            }
            else if (token is PinToken)
            {
                return OperandId.IDENTIFIER_BIT;
            }
            else if (token is AliasToken)
            {
                return OperandId.ALIAS;
            }
            else if (token is AliasSubLabelToken)
            {
                return OperandId.ALIAS_BIT;
            }

            return OperandId.UNKNWON;
        }

        /// <summary>
        /// Maps one parse-tree token to an element by its token type number. The case values must
        /// match the token numbering of the grammar the parser uses.
        /// </summary>
        public override IElement VisitTerminal(ITerminalNode node)
        {
            // A missing token becomes an ErrorNode, so callers can pass optional token accessors
            // without a null check and still get a placeholder child.
            if (node == null)
            {
                return new ErrorNode();
            }

            // Operator tokens become AntlrConverter operators, keyword tokens become keywords
            // tagged with _currentSection, and value tokens become typed tokens that keep the
            // source text and location. Time, frequency and size tokens go through CreateToken
            // factories that receive ec. Several kinds become RawTextToken, either through
            // CreateRawToken or built inline; both forms keep the same text and location.
            switch (node.Symbol.Type)
            {
                case 46:
                    return AntlrConverter.CreateOperator(OperatorId.PLUS, node);
                case 63:
                    return AntlrConverter.CreateOperator(OperatorId.PLUS_EQUAL, node);
                case 40:
                    return new AliasToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 39:
                    return new AliasSubLabelToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 48:
                    return AntlrConverter.CreateOperator(OperatorId.AND, node);
                case 146:
                    return CreateRawToken(node);
                case 41:
                    return AntlrConverter.CreateOperator(OperatorId.AT, node);
                case 9:
                    return new RawTextToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 23:
                    return new ChannelToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 44:
                    return AntlrConverter.CreateOperator(OperatorId.COLON, node);
                case 42:
                    return AntlrConverter.CreateOperator(OperatorId.COMMA, node);
                case 66:
                    return AntlrConverter.CreateOperator(OperatorId.DECREMENT, node);
                case 45:
                    return AntlrConverter.CreateOperator(OperatorId.EQUAL, node);
                case 22:
                    return new FloatNumberToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 43:
                    return AntlrConverter.CreateOperator(OperatorId.FROM_TO, node);
                case 26:
                    return AntlrConverter.CreateKeyWord(node, _currentSection);
                case 53:
                    return AntlrConverter.CreateOperator(OperatorId.MORE, node);
                case 54:
                    return AntlrConverter.CreateOperator(OperatorId.MORE_EQUAL, node);
                case 19:
                    // The frequency, time and size factories are handed ec, so a malformed value
                    // is reported there while a token is still returned to the tree.
                    return FrequencyToken.CreateToken(ec, node.GetText(), AntlrConverter.CreateLocation(node));
                case 38:
                    return AntlrConverter.CreateKeyWord(node, _currentSection);
                case 24:
                    return AntlrConverter.CreateKeyWord(node, _currentSection);
                case 65:
                    return AntlrConverter.CreateOperator(OperatorId.INCREMENT, node);
                case 28:
                    return new IrPathNameToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 18:
                    return FrequencyKHzToken.CreateToken(ec, node.GetText(), AntlrConverter.CreateLocation(node));
                case 71:
                    return AntlrConverter.CreateOperator(OperatorId.LEFT_BRACKET, node);
                case 67:
                    return AntlrConverter.CreateOperator(OperatorId.LEFT_BRACE, node);
                case 55:
                    return AntlrConverter.CreateOperator(OperatorId.LESS, node);
                case 56:
                    return AntlrConverter.CreateOperator(OperatorId.LESS_EQUAL, node);
                case 69:
                    return AntlrConverter.CreateOperator(OperatorId.LEFT_PAREN, node);
                case 58:
                    return AntlrConverter.CreateOperator(OperatorId.LEFT_SHIFT, node);
                case 17:
                    return FrequencyMHzToken.CreateToken(ec, node.GetText(), AntlrConverter.CreateLocation(node));
                case 62:
                    return AntlrConverter.CreateOperator(OperatorId.MODULO, node);
                case 51:
                    return AntlrConverter.CreateOperator(OperatorId.NOT, node);
                case 52:
                    return AntlrConverter.CreateOperator(OperatorId.NOT_EQUAL, node);
                case 21:
                    return new NumberToken(node.GetText(), AntlrConverter.CreateLocation(node.Symbol));
                case 3:
                    return new RawTextToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 8:
                    // These fixed-value cases wrap the source text with an enum value chosen by
                    // the token kind alone; the text is not parsed.
                    return new TypedToken<IrFreq>(node.GetText(), IrFreq._38Khz, AntlrConverter.CreateLocation(node));
                case 6:
                    return new TypedToken<IrFreq>(node.GetText(), IrFreq._40Khz, AntlrConverter.CreateLocation(node));
                case 7:
                    return new TypedToken<IrFreq>(node.GetText(), IrFreq._56Khz, AntlrConverter.CreateLocation(node));
                case 5:
                    return new TypedToken<ResetMode>(node.GetText(), ResetMode.NY4_PULL_HIGH_STRONG, AntlrConverter.CreateLocation(node));
                case 4:
                    return new TypedToken<ResetMode>(node.GetText(), ResetMode.NY4_PULL_HIGH_WEAK, AntlrConverter.CreateLocation(node));
                case 1:
                    return new TypedToken<VddVoltage>(node.GetText(), VddVoltage._3V, AntlrConverter.CreateLocation(node));
                case 2:
                    return new TypedToken<VddVoltage>(node.GetText(), VddVoltage._5V, AntlrConverter.CreateLocation(node));
                case 49:
                    return AntlrConverter.CreateOperator(OperatorId.OR, node);
                case 37:
                    return new NoteToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 20:
                    return new PercentNumberToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 11:
                    return new PinToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 10:
                    // This token kind becomes a keyword while visiting the IO section and a
                    // PortToken elsewhere, and a PortToken maps to OperandId.IDENTIFIER in
                    // GetOperandTypeFromToken.
                    if (_currentSection == SectionId.IO)
                    {
                        return AntlrConverter.CreateKeyWord(node, _currentSection);
                    }

                    return new PortToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 57:
                    return AntlrConverter.CreateOperator(OperatorId.QUESTION, node);
                case 72:
                    return AntlrConverter.CreateOperator(OperatorId.RIGHT_BRACKET, node);
                case 68:
                    return AntlrConverter.CreateOperator(OperatorId.RIGHT_BRACE, node);
                case 70:
                    return AntlrConverter.CreateOperator(OperatorId.RIGHT_PAREN, node);
                case 59:
                    return AntlrConverter.CreateOperator(OperatorId.RIGHT_SHIFT, node);
                case 25:
                    // Inside PWM_IO and ACTION_IO sections this token kind becomes a keyword of
                    // that section. Elsewhere it becomes a FileNameToken, which
                    // GetOperandTypeFromToken maps to FILENAME.
                    if (_currentSection == SectionId.PWM_IO)
                    {
                        return AntlrConverter.CreateKeyWord(node, SectionId.PWM_IO);
                    }

                    if (_currentSection == SectionId.ACTION_IO)
                    {
                        return AntlrConverter.CreateKeyWord(node, SectionId.ACTION_IO);
                    }

                    return new FileNameToken(node.GetText(), AntlrConverter.CreateLocation(node));
                case 61:
                    return AntlrConverter.CreateOperator(OperatorId.DIVIDE, node);
                case 60:
                    return AntlrConverter.CreateOperator(OperatorId.MULTIPLY, node);
                case 47:
                    return AntlrConverter.CreateOperator(OperatorId.MINUS, node);
                case 64:
                    return AntlrConverter.CreateOperator(OperatorId.MINUS_EQUAL, node);
                case 29:
                    return AntlrConverter.CreateKeyWord(node, _currentSection);
                case 13:
                    return TimeMsToken.CreateToken(ec, node.GetText(), AntlrConverter.CreateLocation(node));
                case 12:
                    return TimeSToken.CreateToken(ec, node.GetText(), AntlrConverter.CreateLocation(node));
                case 14:
                    return TimeUsToken.CreateToken(ec, node.GetText(), AntlrConverter.CreateLocation(node));
                case 16:
                    return SizeToken.CreateToken(ec, node.GetText(), AntlrConverter.CreateLocation(node));
                case 27:
                    return AntlrConverter.CreateKeyWord(node, _currentSection);
                case 50:
                    return AntlrConverter.CreateOperator(OperatorId.XOR, node);
                case 73:
                    return new RawTextToken(node.GetText(), AntlrConverter.CreateLocation(node));
                default:
                    // Token kinds without a case get the base visitor's result, which is not
                    // converted by this switch.
                    return base.VisitTerminal(node);
            }
        }

        public override IElement VisitTouchkey_file_section([NotNull] QCodeParser.Touchkey_file_sectionContext context)
        {
            return EnterSection(SectionId.TOUCHKEY_FILE, context.TOUCHKEY_FILE_SECTION(), context.file_stmt());
        }

        /// <summary>
        /// Checks the target forms in order: ID, bracketed or quoted pair, ID_BIT, PIN, PORT, pin
        /// array. ID_BIT and PIN both become bit identifiers, while ID and PORT become plain
        /// identifiers.
        /// </summary>
        public override IElement VisitVar_lhs([NotNull] QCodeParser.Var_lhsContext context)
        {
            if (context.ID() != null)
            {
                return CreateID_Expr(context.ID());
            }
            else if (context.id_pair_expr() != null)
            {
                return VisitId_pair_expr(context.id_pair_expr());
            }
            else if (context.ID_BIT() != null)
            {
                return new PrimitiveExpression(OperandId.IDENTIFIER_BIT,
                    VisitTerminal(context.ID_BIT()));
            }
            else if (context.PIN() != null)
            {
                return new PrimitiveExpression(OperandId.IDENTIFIER_BIT,
                    VisitTerminal(context.PIN()));
            }
            else if (context.PORT() != null)
            {
                return CreateID_Expr(context.PORT());
            }
            else if (context.pin_array() != null)
            {
                return VisitPin_array(context.pin_array());
            }
            return base.VisitVar_lhs(context);
        }

        /// <summary>
        /// Both operands are visited through Accept, so each can be any var_rhs form, including
        /// nested calls and table lookups; the result is BinaryOperatorExpression(left, operator,
        /// right).
        /// </summary>
        public override IElement VisitVar_op_binary_expr([NotNull] QCodeParser.Var_op_binary_exprContext context)
        {
            var left = context.var_rhs(0).Accept(this);
            var right = context.var_rhs(1).Accept(this);
            var op = VisitVar_op_binary_operator(context.var_op_binary_operator());

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>(left, op, right);
        }

        public override IElement VisitVar_rhs_ch([NotNull] QCodeParser.Var_rhs_chContext context)
        {
            return CreateID_Expr(context.CH());
        }

        /// <summary>
        /// A FLOAT token is still wrapped with OperandId.NUMBER, because CreateNumberExpr fixes the
        /// operand kind regardless of the token.
        /// </summary>
        public override IElement VisitVar_rhs_float([NotNull] QCodeParser.Var_rhs_floatContext context)
        {
            return CreateNumberExpr(context.FLOAT());
        }

        public override IElement VisitVar_rhs_func([NotNull] QCodeParser.Var_rhs_funcContext context)
        {
            return syntaxBuilder
                .CreateNode<MethodInvokeExpression>
                    (VisitCmd_func_call(context.cmd_func_call()));
        }

        public override IElement VisitVar_rhs_id([NotNull] QCodeParser.Var_rhs_idContext context)
        {
            return CreateID_Expr(context.ID());
        }

        public override IElement VisitVar_rhs_idbit([NotNull] QCodeParser.Var_rhs_idbitContext context)
        {
            return new PrimitiveExpression(OperandId.IDENTIFIER_BIT,
                        VisitTerminal(context.ID_BIT()));
        }

        /// <summary>
        /// A KHZ value is marked as a frequency operand directly instead of going through
        /// GetOperandTypeFromToken.
        /// </summary>
        public override IElement VisitVar_rhs_khz([NotNull] QCodeParser.Var_rhs_khzContext context)
        {
            return new PrimitiveExpression(OperandId.FREQ,
                VisitTerminal(context.KHZ()));
        }

        /// <summary>
        /// Same handling as VisitSigned_number: only SUB is checked, and a negative value becomes a
        /// unary expression around the number operand.
        /// </summary>
        public override IElement VisitVar_rhs_number([NotNull] QCodeParser.Var_rhs_numberContext context)
        {
            var number = CreateNumberExpr(context.NUMBER());

            if (context.SUB() != null)
            {
                return syntaxBuilder.CreateNode<UnaryOperatorExpression>
                    (VisitTerminal(context.SUB()), number);
            }

            return number;
        }

        public override IElement VisitVar_rhs_pin([NotNull] QCodeParser.Var_rhs_pinContext context)
        {
            return new PrimitiveExpression(OperandId.IDENTIFIER_BIT,
                VisitTerminal(context.PIN()));
        }

        public override IElement VisitVar_rhs_port([NotNull] QCodeParser.Var_rhs_portContext context)
        {
            return CreateID_Expr(context.PORT());
        }

        /// <summary>
        /// Two-index table lookup stored as TableIndexExpression with seven children in source
        /// order: id, first left bracket, first index, first right bracket, then the second bracket
        /// pair around the second index.
        /// </summary>
        public override IElement VisitVar_rhs_table([NotNull] QCodeParser.Var_rhs_tableContext context)
        {
            var id = VisitTerminal(context.ID());
            var leftBracket1 = VisitTerminal(context.LBRACKET(0));
            var rightBracket1 = VisitTerminal(context.RBRACKET(0));
            var leftBracket2 = VisitTerminal(context.LBRACKET(1));
            var rightBracket2 = VisitTerminal(context.RBRACKET(1));
            var index1 = VisitId_num(context.id_num(0));
            var index2 = VisitId_num(context.id_num(1));

            return syntaxBuilder.CreateNode<TableIndexExpression>(id, leftBracket1, index1, rightBracket1,
                leftBracket2, index2, rightBracket2);
        }

        /// <summary>
        /// Negated value: the NOT element first, then the visited operand, which is left out if its
        /// visit returns null.
        /// </summary>
        public override IElement VisitVar_rhs_unary([NotNull] QCodeParser.Var_rhs_unaryContext context)
        {
            var exprNode = new UnaryOperatorExpression();

            exprNode.AppendChildren(VisitTerminal(context.NOT()));

            var subExpr = context.var_rhs().Accept(this);
            if (subExpr != null)
            {
                exprNode.AppendChildren(subExpr);
            }

            return exprNode;
        }

        public override IElement VisitVariable_id([NotNull] QCodeParser.Variable_idContext context)
        {
            return CreateID_Expr(context.ID());
        }

        /// <summary>
        /// Variable with an initial value: BinaryOperatorExpression(identifier, EQU element, signed
        /// number).
        /// </summary>
        public override IElement VisitVariable_init([NotNull] QCodeParser.Variable_initContext context)
        {
            var id = CreateID_Expr(context.ID());
            var op = VisitTerminal(context.EQU());
            var right = VisitSigned_number(context.signed_number());

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>(id, op, right);
        }

        public override IElement VisitVariable_section([NotNull] QCodeParser.Variable_sectionContext context)
        {
            return EnterSection(SectionId.VARIABLE, context.VARIABLE_SECTION(), context.variable_stmt());
        }

        /// <summary>
        /// Variable statement: a Statement holding the id and colon, followed by an ArrayExpression
        /// of definitions only when there is at least one definition.
        /// </summary>
        public override IElement VisitVariable_stmt([NotNull] QCodeParser.Variable_stmtContext context)
        {
            var funcCall = new Statement();

            funcCall.AppendChildren(VisitTerminal(context.ID()));
            funcCall.AppendChildren(VisitTerminal(context.COLON()));

            var varDefs = context.variable_def();

            if (varDefs.Length == 0)
            {
                return funcCall;
            }

            var varList = new ArrayExpression();

            foreach (var item in varDefs)
            {
                varList.AppendChildren(item.Accept(this));
            }

            funcCall.AppendChildren(varList);

            return funcCall;
        }

        /// <summary>
        /// Builds a file statement from the key ID, EQU, a FileNameToken for the second ID, and
        /// each non-null parameter result in source order.
        /// </summary>
        public override IElement VisitVoice_file([NotNull] QCodeParser.Voice_fileContext context)
        {
            var opNode = VisitTerminal(context.ID(0));
            var moduleIdNode = VisitTerminal(context.EQU());
            var fileNode = context.ID(1);
            FileNameToken fileToken;

            // The first two parts come from VisitTerminal, which gives an ErrorNode for a missing
            // token, while fileNode is the raw terminal and may be null. When any part is null, a
            // DeclarationStatement with only the parts present is returned and the parameters are
            // not visited.
            if (opNode == null || moduleIdNode == null || fileNode == null)
            {
                var result = syntaxBuilder.CreateNode<DeclarationStatement>();

                if (opNode != null)
                {
                    result.AppendChildren(opNode);
                }

                if (moduleIdNode != null)
                {
                    result.AppendChildren(moduleIdNode);
                }

                if (fileNode != null)
                {
                    result.AppendChildren(VisitTerminal(fileNode));
                }

                return result;
            }

            fileToken = CreateFileNameToken(fileNode);

            var functionFuncNode = syntaxBuilder.CreateFileStatement(opNode, moduleIdNode, fileToken);

            foreach (var voiceParam in context.voice_param())
            {
                var voiceResult = voiceParam.Accept(this);

                if (voiceResult != null)
                {
                    functionFuncNode.AppendChildren(voiceResult);
                }
            }

            return functionFuncNode;
        }

        public override IElement VisitVoice_file_section([NotNull] QCodeParser.Voice_file_sectionContext context)
        {
            return EnterSection(SectionId.VOICE_FILE, context.VOICE_FILE_SECTION(), context.voice_file());
        }

        /// <summary>
        /// Turns a voice parameter key into a typed token. A NUMBER is parsed as an int and
        /// converted to an encoding factor, while an ID is matched case-insensitively against fixed
        /// words; for example "ADPCM" matches "adpcm" and gives ADPCM3.
        /// </summary>
        public override IElement VisitVoice_param_key([NotNull] QCodeParser.Voice_param_keyContext context)
        {
            if (context.NUMBER() != null)
            {
                int k;
                // A number too large for int fails TryParse, so PARSE_ERROR is reported at the
                // number's location and 0 is converted instead, which keeps a token in the tree.
                if(!int.TryParse(context.NUMBER().GetText(), out k))
                {
                    ec.Add(AntlrConverter.CreateLocation(context.NUMBER()), QCodeErrorId.PARSE_ERROR);
                    k = 0;
                }
                var factor = VoiceFactorUtil.ConvertFactorFromNumber(k);

                return new TypedToken<VoiceEncodingFactor>(context.NUMBER().GetText(), factor,
                    AntlrConverter.CreateLocation(context.NUMBER()));
            }
            else if (context.ID() != null)
            {
                var rawKey = context.ID().GetText();
                var location = AntlrConverter.CreateLocation(context.ID());

                if (rawKey.Equals("pcm", StringComparison.OrdinalIgnoreCase))
                {
                    return new TypedToken<VoiceEncodingFactor>(rawKey, VoiceEncodingFactor.PCM, location);
                }
                else if (rawKey.Equals("adpcm", StringComparison.OrdinalIgnoreCase))
                {
                    return new TypedToken<VoiceEncodingFactor>(rawKey, VoiceEncodingFactor.ADPCM3, location);
                }
                else if (rawKey.Equals("adpcm4", StringComparison.OrdinalIgnoreCase))
                {
                    return new TypedToken<VoiceEncodingFactor>(rawKey, VoiceEncodingFactor.ADPCM4, location);
                }
                else if (rawKey.Equals("adpcm5", StringComparison.OrdinalIgnoreCase))
                {
                    return new TypedToken<VoiceEncodingFactor>(rawKey, VoiceEncodingFactor.ADPCM5, location);
                }
                else if (rawKey.Equals("fs", StringComparison.OrdinalIgnoreCase))
                {
                    return new TypedToken<NY4VoiceFrameSize>(rawKey, NY4VoiceFrameSize.SMALL, location);
                }
                else if (rawKey.Equals("fl", StringComparison.OrdinalIgnoreCase))
                {
                    return new TypedToken<NY4VoiceFrameSize>(rawKey, NY4VoiceFrameSize.LARGE, location);
                }
                else if (rawKey.Equals("s", StringComparison.OrdinalIgnoreCase))
                {
                    // "s" gives a VoiceSplitToken, and a word matching none of the listed ones
                    // goes through VisitTerminal.
                    return new VoiceSplitToken(rawKey, location);
                }

                return VisitTerminal(context.ID());
            }

            return base.VisitVoice_param_key(context);
        }

        /// <summary>
        /// Voice key/value option: key, EQU and a value from the second ID or the NUMBER. Both go
        /// through VisitTerminal, and the value is null when neither is present.
        /// </summary>
        public override IElement VisitVoice_param_keyval([NotNull] QCodeParser.Voice_param_keyvalContext context)
        {
            var key = VisitTerminal(context.ID(0));
            var op = VisitTerminal(context.EQU());
            IElement value = null;

            if (context.ID(1) != null)
            {
                value = VisitTerminal(context.ID(1));
            }
            else if (context.NUMBER() != null)
            {
                value = VisitTerminal(context.NUMBER());
            }

            return syntaxBuilder.CreateOptionStatement(key, op, value);
        }

        public override IElement VisitVr_section([NotNull] QCodeParser.Vr_sectionContext context)
        {
            return EnterSection(SectionId.VR, context.VR_SECTION(), context.vr_stmt());
        }

        /// <summary>
        /// The function name goes through CreateRawToken, so it keeps its text as a RawTextToken
        /// rather than being typed by VisitTerminal.
        /// </summary>
        public override IElement VisitVr_stmt_option([NotNull] QCodeParser.Vr_stmt_optionContext context)
        {
            var opNode = VisitTerminal(context.ID(0));
            var opEquNode = VisitTerminal(context.EQU());
            var funcNameNode = CreateRawToken(context.ID(1));

            return syntaxBuilder.CreateFileStatement(opNode, opEquNode, funcNameNode);
        }

        public override IElement VisitLedstring_section([NotNull] QCodeParser.Ledstring_sectionContext context)
        {
            return EnterSection(SectionId.LED_STRING, context.LEDSTRING_SECTION(), context.file_option_stmt());
        }

        public override IElement VisitLedstrip_section([NotNull] QCodeParser.Ledstrip_sectionContext context)
        {
            return EnterSection(SectionId.LED_STRIP, context.LEDSTRIP_SECTION(), context.ledstrip_stmt());
        }

        /// <summary>
        /// Like VisitVoice_file, but the file name may be an ID or a NUMBER, each made into a
        /// FileNameToken. A number such as 3 becomes a FileNameToken with text "3", and with
        /// neither present the statement becomes an ErrorNode.
        /// </summary>
        public override IElement VisitLedstrip_stmt([NotNull] QCodeParser.Ledstrip_stmtContext context)
        {
            var opNode = VisitTerminal(context.ID(0));
            var moduleIdNode = VisitTerminal(context.EQU());
            var fileNode = context.ID(1);
            var fileNode1 = context.NUMBER();

            FileNameToken fileToken = null;
            if (fileNode != null)
            {
                fileToken = CreateFileNameToken(fileNode);
            }
            else if (fileNode1 != null)
            {
                fileToken = CreateFileNameToken(fileNode1);
            }

            if (fileToken == null)
            {
                return new ErrorNode();
            }

            var functionFuncNode = syntaxBuilder.CreateFileStatement(opNode, moduleIdNode, fileToken);

            foreach (var voiceParam in context.ledstrip_file_option())
            {
                var voiceResult = voiceParam.Accept(this);

                if (voiceResult != null)
                {
                    functionFuncNode.AppendChildren(voiceResult);
                }
            }

            return functionFuncNode;
        }

        /// <summary>
        /// Same shape as VisitVoice_param_keyval, with a null value when neither a second ID nor a
        /// NUMBER is present.
        /// </summary>
        public override IElement VisitLedstrip_file_option([NotNull] QCodeParser.Ledstrip_file_optionContext context)
        {
            var key = VisitTerminal(context.ID(0));
            var op = VisitTerminal(context.EQU());
            IElement value = null;

            if (context.ID(1) != null)
            {
                value = VisitTerminal(context.ID(1));
            }
            else if (context.NUMBER() != null)
            {
                value = VisitTerminal(context.NUMBER());
            }

            return syntaxBuilder.CreateOptionStatement(key, op, value);
        }

        public override IElement VisitWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context)
        {
            return EnterSection(SectionId.WAVEMARK_STATE, context.WAVE_MARK_SECTION(), context.mark_stmt());
        }

        /// <summary>
        /// PWMIO and action IO sections share pwmio_stmt; the section id set here decides which
        /// section VisitTerminal tags one token kind with as a keyword.
        /// </summary>
        public override IElement VisitPwmio_section([NotNull] QCodeParser.Pwmio_sectionContext context)
        {
            return EnterSection(SectionId.PWM_IO, context.PWMIO_SECTION(), context.pwmio_stmt());
        }

        public override IElement VisitAction_io_section([NotNull] QCodeParser.Action_io_sectionContext context)
        {
            return EnterSection(SectionId.ACTION_IO, context.ACTIONIO_SECTION(), context.pwmio_stmt());
        }

        /// <summary>
        /// Delegates to the config or the option visitor for whichever form is present, and
        /// otherwise returns the base visitor's result.
        /// </summary>
        public override IElement VisitPwmio_stmt([NotNull] QCodeParser.Pwmio_stmtContext context)
        {
            if (context.pwmio_config_stmt() != null)
            {
                return VisitPwmio_config_stmt(context.pwmio_config_stmt());
            }
            else if (context.option_assign() != null)
            {
                return VisitOption_assign(context.option_assign());
            }
            return base.VisitPwmio_stmt(context);
        }

        /// <summary>
        /// Bracketed pin list with each PIN as a bit identifier.
        /// </summary>
        public override IElement VisitPwmio_pin_list([NotNull] QCodeParser.Pwmio_pin_listContext context)
        {
            var pinArray = syntaxBuilder.CreateNode<ArrayExpression>();

            pinArray.AppendChildren(VisitTerminal(context.LBRACKET()));

            foreach (var pin in context.PIN())
            {
                pinArray.AppendChildren(CreatePIN_Expr(pin));
            }

            pinArray.AppendChildren(VisitTerminal(context.RBRACKET()));

            return pinArray;
        }

        /// <summary>
        /// Bracketed signal list; each signal is a SIMPLE_FILENAME or an ID wrapped as an
        /// identifier, and a signal with neither adds nothing.
        /// </summary>
        public override IElement VisitPwmio_signal_list([NotNull] QCodeParser.Pwmio_signal_listContext context)
        {
            var pinSignal = syntaxBuilder.CreateNode<ArrayExpression>();

            pinSignal.AppendChildren(VisitTerminal(context.LBRACKET()));
            foreach (var pins in context.pwmio_signal())
            {
                if (pins.SIMPLE_FILENAME() != null)
                {
                    pinSignal.AppendChildren(CreateID_Expr(pins.SIMPLE_FILENAME()));
                }
                else if (pins.ID() != null)
                {
                    pinSignal.AppendChildren(CreateID_Expr(pins.ID()));
                }
            }
            pinSignal.AppendChildren(VisitTerminal(context.RBRACKET()));

            return pinSignal;
        }

        /// <summary>
        /// Pin or signal list assignment as ExpressionAssignStatement(id, EQU, list); with neither
        /// list the base visitor's result is returned.
        /// </summary>
        public override IElement VisitPwmio_config_stmt([NotNull] QCodeParser.Pwmio_config_stmtContext context)
        {
            IElement idExpr = VisitTerminal(context.ID());
            IElement opEqu = VisitTerminal(context.EQU());

            if (context.pwmio_pin_list() != null)
            {
                return syntaxBuilder.CreateNode<ExpressionAssignStatement>
                    (idExpr, opEqu, VisitPwmio_pin_list(context.pwmio_pin_list()));
            }
            else if (context.pwmio_signal_list() != null)
            {
                return syntaxBuilder.CreateNode<ExpressionAssignStatement>
                    (idExpr, opEqu, VisitPwmio_signal_list(context.pwmio_signal_list()));
            }
            return base.VisitPwmio_config_stmt(context);
        }

        public override IElement VisitQio_section([NotNull] QCodeParser.Qio_sectionContext context)
        {
            return EnterSection(SectionId.QIO, context.QIO_SECTION(), context.qio_config_stmt());
        }

        /// <summary>
        /// A map list gives ExpressionAssignStatement(id, EQU, list); the option form is handled
        /// entirely by VisitOption_assign.
        /// </summary>
        public override IElement VisitQio_config_stmt([NotNull] QCodeParser.Qio_config_stmtContext context)
        {
            var idExpr = VisitTerminal(context.ID());
            var op = VisitTerminal(context.EQU());

            if (context.qio_config_map_list() != null)
            {
                return syntaxBuilder.CreateNode<ExpressionAssignStatement>
                    (idExpr, op, VisitQio_config_map_list(context.qio_config_map_list()));
            }
            else if (context.option_assign() != null)
            {
                return VisitOption_assign(context.option_assign());
            }
            return base.VisitQio_config_stmt(context);
        }

        /// <summary>
        /// A null context yields an empty ArrayExpression, without brackets, instead of an
        /// ErrorNode.
        /// </summary>
        public override IElement VisitQio_config_map_list([NotNull] QCodeParser.Qio_config_map_listContext context)
        {
            var configMapResult = syntaxBuilder.CreateNode<ArrayExpression>();

            if (context != null)
            {
                configMapResult.AppendChildren(VisitTerminal(context.LBRACKET()));
                foreach (var maps in context.qio_config_map())
                {
                    configMapResult.AppendChildren(VisitQio_config_map(maps));
                }
                configMapResult.AppendChildren(VisitTerminal(context.RBRACKET()));
            }

            return configMapResult;
        }

        /// <summary>
        /// PIN : ID map entry as a BinaryOperatorExpression of a bit identifier and an identifier;
        /// without a PIN the entry becomes an ErrorNode.
        /// </summary>
        public override IElement VisitQio_config_map([NotNull] QCodeParser.Qio_config_mapContext context)
        {
            if (context.PIN() == null)
            {
                return new ErrorNode();
            }
            var pinExpr = CreatePIN_Expr(context.PIN());
            var op = VisitTerminal(context.COLON());
            var mapExpr = CreateID_Expr(context.ID());

            return syntaxBuilder.CreateNode<BinaryOperatorExpression>(pinExpr, op, mapExpr);
        }

        /// <summary>
        /// Combines child results during the base visitor's child walk, which starts from a null
        /// aggregate. The first Section creates a root Node holding it, later Sections are
        /// appended, and null results leave the Node as is. For sections A, null, B the root goes
        /// from [A] to [A] to [A, B]. Any other pairing goes to the base rule, which in ANTLR's
        /// visitor returns nextResult.
        /// </summary>
        protected override IElement AggregateResult(IElement aggregate, IElement nextResult)
        {
            if (aggregate == null && nextResult is Section)
            {
                var root = new Node();
                root.AppendChildren(nextResult);
                return root;
            }
            else if (aggregate is Node && nextResult == null)
            {
                return aggregate;
            }
            else if (aggregate is Node && nextResult is Section)
            {
                ((Node)aggregate).AppendChildren(nextResult);
                return aggregate;
            }

            return base.AggregateResult(aggregate, nextResult);
        }

        /// <summary>
        /// Builds the FileNameToken straight from the token text, bypassing the VisitTerminal
        /// mapping. A null node throws here, unlike VisitTerminal, which returns an ErrorNode.
        /// </summary>
        private FileNameToken CreateFileNameToken(ITerminalNode node)
        {
            return new FileNameToken(node.GetText(), AntlrConverter.CreateLocation(node));
        }

        /// <summary>
        /// The operand kind is fixed to IDENTIFIER whatever element VisitTerminal returns, so a PIN
        /// or PORT passed here is not marked as a bit or port operand. A missing token gives an
        /// identifier wrapping an ErrorNode.
        /// </summary>
        private PrimitiveExpression CreateID_Expr(ITerminalNode idNode)
        {
            var idToken = VisitTerminal(idNode);
            
            return new PrimitiveExpression(OperandId.IDENTIFIER, idToken);
        }

        private PrimitiveExpression CreatePIN_Expr(ITerminalNode pinNode)
        {
            return new PrimitiveExpression(OperandId.IDENTIFIER_BIT, VisitTerminal(pinNode));
        }

        /// <summary>
        /// The operand kind is fixed to NUMBER, which VisitVar_rhs_float relies on for FLOAT
        /// tokens.
        /// </summary>
        private PrimitiveExpression CreateNumberExpr(ITerminalNode node)
        {
            return new PrimitiveExpression(OperandId.NUMBER,
                VisitTerminal(node));
        }

        /// <summary>
        /// Keeps the token's exact text as a RawTextToken without looking at its type, which is
        /// used for assembler lines and raw names.
        /// </summary>
        private RawTextToken CreateRawToken(ITerminalNode node)
        {
            return new RawTextToken(node.GetText(), AntlrConverter.CreateLocation(node));
        }

        /// <summary>
        /// Sets _currentSection before the name token is built and before any statement is visited,
        /// so VisitTerminal and keyword creation inside the section see the new id; it is not
        /// restored on return. The name becomes a SectionNameToken carrying the section id, and
        /// statements whose visit returns null are left out of the section.
        /// </summary>
        private IElement EnterSection(SectionId sectionId, ITerminalNode sectionName, ParserRuleContext[] stmtContext)
        {
            _currentSection = sectionId;

            var nameId = new SectionNameToken(sectionName.GetText(), sectionId,
                AntlrConverter.CreateLocation(sectionName.Symbol));

            var section = syntaxBuilder.CreateSection(nameId, _currentSection);

            foreach (var item in stmtContext)
            {
                var stmtResult = item.Accept(this);
                if (stmtResult != null)
                {
                    section.AppendChildren(stmtResult);
                }
            }

            return section;
        }
    }
}
