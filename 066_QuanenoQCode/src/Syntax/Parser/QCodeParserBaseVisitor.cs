namespace Quaneno.QCode.Syntax.Parser {
  using Antlr4.Runtime;
  using Antlr4.Runtime.Misc;
  using Antlr4.Runtime.Tree;
  using IToken = Antlr4.Runtime.IToken;

  /// <summary>
  /// This class provides an empty implementation of <see cref="IQCodeParserVisitor{Result}"/>,
  /// which can be extended to create a visitor which only needs to handle a subset
  /// of the available methods.
  /// </summary>
  /// <typeparam name="Result">The return type of the visit operation.</typeparam>
  [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.2")]
  [System.CLSCompliant(false)]
  public class QCodeParserBaseVisitor<Result> : AbstractParseTreeVisitor<Result>, IQCodeParserVisitor<Result> {
    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.file"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitFile([NotNull] QCodeParser.FileContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_section([NotNull] QCodeParser.Io_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.id_or_pin"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitId_or_pin([NotNull] QCodeParser.Id_or_pinContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.id_or_number"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitId_or_number([NotNull] QCodeParser.Id_or_numberContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_stmt_simple_option"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_stmt_simple_option([NotNull] QCodeParser.Io_stmt_simple_optionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_stmt_array2D"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_stmt_array2D([NotNull] QCodeParser.Io_stmt_array2DContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_stmt_array"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_stmt_array([NotNull] QCodeParser.Io_stmt_arrayContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_array"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_array([NotNull] QCodeParser.Io_arrayContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_option_assign"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_option_assign([NotNull] QCodeParser.Io_option_assignContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_option_assign_value"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_option_assign_value([NotNull] QCodeParser.Io_option_assign_valueContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_option_assign_key"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_option_assign_key([NotNull] QCodeParser.Io_option_assign_keyContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_option_pin"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_option_pin([NotNull] QCodeParser.Io_option_pinContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.iopin_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIopin_section([NotNull] QCodeParser.Iopin_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.iopin_assign_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIopin_assign_stmt([NotNull] QCodeParser.Iopin_assign_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.iopin_id_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIopin_id_stmt([NotNull] QCodeParser.Iopin_id_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.iopin_rhs_num"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIopin_rhs_num([NotNull] QCodeParser.Iopin_rhs_numContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.iopin_rhs_id"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIopin_rhs_id([NotNull] QCodeParser.Iopin_rhs_idContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.iopin_rhs_matrix"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIopin_rhs_matrix([NotNull] QCodeParser.Iopin_rhs_matrixContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.iopin_rhs_mode"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIopin_rhs_mode([NotNull] QCodeParser.Iopin_rhs_modeContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.iopin_mode"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIopin_mode([NotNull] QCodeParser.Iopin_modeContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_expander_section([NotNull] QCodeParser.Io_expander_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_option_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_expander_option_stmt([NotNull] QCodeParser.Io_expander_option_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_matrix_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_expander_matrix_stmt([NotNull] QCodeParser.Io_expander_matrix_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_pin_setting_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_expander_pin_setting_stmt([NotNull] QCodeParser.Io_expander_pin_setting_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_option_value"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_expander_option_value([NotNull] QCodeParser.Io_expander_option_valueContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_pin_array"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_expander_pin_array([NotNull] QCodeParser.Io_expander_pin_arrayContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_setting_array"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIo_expander_setting_array([NotNull] QCodeParser.Io_expander_setting_arrayContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.symbol_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSymbol_section([NotNull] QCodeParser.Symbol_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.symbol_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSymbol_stmt([NotNull] QCodeParser.Symbol_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.input_state_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.input_state_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInput_state_stmt([NotNull] QCodeParser.Input_state_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.input_state_updown_path"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInput_state_updown_path([NotNull] QCodeParser.Input_state_updown_pathContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.input_state_up_path"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInput_state_up_path([NotNull] QCodeParser.Input_state_up_pathContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.inupt_state_down_path"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInupt_state_down_path([NotNull] QCodeParser.Inupt_state_down_pathContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.input_state_exp0_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInput_state_exp0_section([NotNull] QCodeParser.Input_state_exp0_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.input_state_exp1_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInput_state_exp1_section([NotNull] QCodeParser.Input_state_exp1_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.input_state_exp2_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInput_state_exp2_section([NotNull] QCodeParser.Input_state_exp2_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.input_state_exp3_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInput_state_exp3_section([NotNull] QCodeParser.Input_state_exp3_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.qfid_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitQfid_section([NotNull] QCodeParser.Qfid_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.qfid_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitQfid_stmt([NotNull] QCodeParser.Qfid_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.melody_mark_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.action_mark_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_mark_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPwmio_mark_section([NotNull] QCodeParser.Pwmio_mark_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.wave_mark_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.noteon_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitNoteon_section([NotNull] QCodeParser.Noteon_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.mark_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMark_stmt([NotNull] QCodeParser.Mark_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.vr_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVr_section([NotNull] QCodeParser.Vr_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.vr_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVr_stmt([NotNull] QCodeParser.Vr_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.vr_stmt_option"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVr_stmt_option([NotNull] QCodeParser.Vr_stmt_optionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.record_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitRecord_section([NotNull] QCodeParser.Record_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.record_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitRecord_stmt([NotNull] QCodeParser.Record_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.record_option"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitRecord_option([NotNull] QCodeParser.Record_optionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.record_block"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitRecord_block([NotNull] QCodeParser.Record_blockContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.record_detail"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitRecord_detail([NotNull] QCodeParser.Record_detailContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.record_option_value"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitRecord_option_value([NotNull] QCodeParser.Record_option_valueContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.target_path"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitTarget_path([NotNull] QCodeParser.Target_pathContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.output_state_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.output_state_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOutput_state_stmt([NotNull] QCodeParser.Output_state_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.output_state_value"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOutput_state_value([NotNull] QCodeParser.Output_state_valueContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.output_state_exp0_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOutput_state_exp0_section([NotNull] QCodeParser.Output_state_exp0_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.output_state_exp1_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOutput_state_exp1_section([NotNull] QCodeParser.Output_state_exp1_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.output_state_exp2_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOutput_state_exp2_section([NotNull] QCodeParser.Output_state_exp2_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.output_state_exp3_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOutput_state_exp3_section([NotNull] QCodeParser.Output_state_exp3_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.voice_file_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVoice_file_section([NotNull] QCodeParser.Voice_file_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.instrument_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInstrument_section([NotNull] QCodeParser.Instrument_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.voice_file"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVoice_file([NotNull] QCodeParser.Voice_fileContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.voice_param_key"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVoice_param_key([NotNull] QCodeParser.Voice_param_keyContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.voice_param_keyval"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVoice_param_keyval([NotNull] QCodeParser.Voice_param_keyvalContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.action_file_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitAction_file_section([NotNull] QCodeParser.Action_file_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPwmio_section([NotNull] QCodeParser.Pwmio_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPwmio_stmt([NotNull] QCodeParser.Pwmio_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_config_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPwmio_config_stmt([NotNull] QCodeParser.Pwmio_config_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_pin_list"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPwmio_pin_list([NotNull] QCodeParser.Pwmio_pin_listContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_signal_list"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPwmio_signal_list([NotNull] QCodeParser.Pwmio_signal_listContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_signal"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPwmio_signal([NotNull] QCodeParser.Pwmio_signalContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.action_io_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitAction_io_section([NotNull] QCodeParser.Action_io_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.music_file_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMusic_file_section([NotNull] QCodeParser.Music_file_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.mdb_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMdb_section([NotNull] QCodeParser.Mdb_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.touchkey_file_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitTouchkey_file_section([NotNull] QCodeParser.Touchkey_file_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.spi_flash_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSpi_flash_section([NotNull] QCodeParser.Spi_flash_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.memory_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMemory_section([NotNull] QCodeParser.Memory_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.envelope_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitEnvelope_section([NotNull] QCodeParser.Envelope_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.ledstring_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitLedstring_section([NotNull] QCodeParser.Ledstring_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.ledstrip_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitLedstrip_section([NotNull] QCodeParser.Ledstrip_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.ledstrip_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitLedstrip_stmt([NotNull] QCodeParser.Ledstrip_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.ledstrip_file_option"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitLedstrip_file_option([NotNull] QCodeParser.Ledstrip_file_optionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.core_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCore_section([NotNull] QCodeParser.Core_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.table_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitTable_section([NotNull] QCodeParser.Table_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.table_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitTable_stmt([NotNull] QCodeParser.Table_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.table_row"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitTable_row([NotNull] QCodeParser.Table_rowContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.table_value"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitTable_value([NotNull] QCodeParser.Table_valueContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.variable_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVariable_section([NotNull] QCodeParser.Variable_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.variable_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVariable_stmt([NotNull] QCodeParser.Variable_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.variable_id"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVariable_id([NotNull] QCodeParser.Variable_idContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.variable_init"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVariable_init([NotNull] QCodeParser.Variable_initContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.storage_variable_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitStorage_variable_section([NotNull] QCodeParser.Storage_variable_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.asm_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitAsm_section([NotNull] QCodeParser.Asm_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.asm_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitAsm_stmt([NotNull] QCodeParser.Asm_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.qio_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitQio_section([NotNull] QCodeParser.Qio_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.qio_config_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitQio_config_stmt([NotNull] QCodeParser.Qio_config_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.qio_config_map_list"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitQio_config_map_list([NotNull] QCodeParser.Qio_config_map_listContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.qio_config_map"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitQio_config_map([NotNull] QCodeParser.Qio_config_mapContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.qio_custom_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitQio_custom_section([NotNull] QCodeParser.Qio_custom_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.qio_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitQio_stmt([NotNull] QCodeParser.Qio_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.option_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOption_section([NotNull] QCodeParser.Option_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.option_assign"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOption_assign([NotNull] QCodeParser.Option_assignContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.option_assign_multivalue"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOption_assign_multivalue([NotNull] QCodeParser.Option_assign_multivalueContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.option_assign_substmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOption_assign_substmt([NotNull] QCodeParser.Option_assign_substmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.option_sub_assign"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOption_sub_assign([NotNull] QCodeParser.Option_sub_assignContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.option_value_signed_int"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOption_value_signed_int([NotNull] QCodeParser.Option_value_signed_intContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.option_value_token"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitOption_value_token([NotNull] QCodeParser.Option_value_tokenContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.c_code_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitC_code_section([NotNull] QCodeParser.C_code_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.c_line"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitC_line([NotNull] QCodeParser.C_lineContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.path_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPath_section([NotNull] QCodeParser.Path_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.interrupt_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitInterrupt_section([NotNull] QCodeParser.Interrupt_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.background1_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitBackground1_section([NotNull] QCodeParser.Background1_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.background2_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitBackground2_section([NotNull] QCodeParser.Background2_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.background3_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitBackground3_section([NotNull] QCodeParser.Background3_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.macro_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitMacro_section([NotNull] QCodeParser.Macro_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.sentence_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSentence_section([NotNull] QCodeParser.Sentence_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.subroutine_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSubroutine_section([NotNull] QCodeParser.Subroutine_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.ir_receive_section"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIr_receive_section([NotNull] QCodeParser.Ir_receive_sectionContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.ir_receive_path"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitIr_receive_path([NotNull] QCodeParser.Ir_receive_pathContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.path"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPath([NotNull] QCodeParser.PathContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.path_name"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPath_name([NotNull] QCodeParser.Path_nameContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_func"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_func([NotNull] QCodeParser.Cmd_funcContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_1khz"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_1khz([NotNull] QCodeParser.Cmd_1khzContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_assign_expr"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_assign_expr([NotNull] QCodeParser.Cmd_assign_exprContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_conditional"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_conditional([NotNull] QCodeParser.Cmd_conditionalContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_do_while"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_do_while([NotNull] QCodeParser.Cmd_do_whileContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_strange_tempo"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_strange_tempo([NotNull] QCodeParser.Cmd_strange_tempoContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_while"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_while([NotNull] QCodeParser.Cmd_whileContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_simple_play"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_simple_play([NotNull] QCodeParser.Cmd_simple_playContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_var_unary2"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_var_unary2([NotNull] QCodeParser.Cmd_var_unary2Context context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_block"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_block([NotNull] QCodeParser.Cmd_blockContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_for"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_for([NotNull] QCodeParser.Cmd_forContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_assign"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_assign([NotNull] QCodeParser.Cmd_assignContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_conditional2"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_conditional2([NotNull] QCodeParser.Cmd_conditional2Context context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_background"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_background([NotNull] QCodeParser.Cmd_backgroundContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_var_unary"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_var_unary([NotNull] QCodeParser.Cmd_var_unaryContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_repeat"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_repeat([NotNull] QCodeParser.Cmd_repeatContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_func_call"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_switch"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_switch([NotNull] QCodeParser.Cmd_switchContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.switch_cond_id"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSwitch_cond_id([NotNull] QCodeParser.Switch_cond_idContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.switch_cond_id_port_mask"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSwitch_cond_id_port_mask([NotNull] QCodeParser.Switch_cond_id_port_maskContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.switch_cond_func_call"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSwitch_cond_func_call([NotNull] QCodeParser.Switch_cond_func_callContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.switch_path_list"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSwitch_path_list([NotNull] QCodeParser.Switch_path_listContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.for_decl"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitFor_decl([NotNull] QCodeParser.For_declContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.for_id_num"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitFor_id_num([NotNull] QCodeParser.For_id_numContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.for_step_id_num"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitFor_step_id_num([NotNull] QCodeParser.For_step_id_numContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.simple_ch"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSimple_ch([NotNull] QCodeParser.Simple_chContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.simple_file"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSimple_file([NotNull] QCodeParser.Simple_fileContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_arg"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_arg([NotNull] QCodeParser.Cmd_argContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_arg_register"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_arg_register([NotNull] QCodeParser.Cmd_arg_registerContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_arg_pin_mask"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_arg_pin_mask([NotNull] QCodeParser.Cmd_arg_pin_maskContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_arg_token"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_arg_token([NotNull] QCodeParser.Cmd_arg_tokenContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_cmp"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_cond_expr_cmp([NotNull] QCodeParser.Cmd_cond_expr_cmpContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_cond_expr_func([NotNull] QCodeParser.Cmd_cond_expr_funcContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func_not"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_cond_expr_func_not([NotNull] QCodeParser.Cmd_cond_expr_func_notContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func_cmp"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_cond_expr_func_cmp([NotNull] QCodeParser.Cmd_cond_expr_func_cmpContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_port"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_cond_expr_port([NotNull] QCodeParser.Cmd_cond_expr_portContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_port_not"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCmd_cond_expr_port_not([NotNull] QCodeParser.Cmd_cond_expr_port_notContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cond_target_name"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCond_target_name([NotNull] QCodeParser.Cond_target_nameContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.cond_target_cmds"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCond_target_cmds([NotNull] QCodeParser.Cond_target_cmdsContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.compare_op"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitCompare_op([NotNull] QCodeParser.Compare_opContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_op_assign"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_op_assign([NotNull] QCodeParser.Var_op_assignContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.unary_op"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitUnary_op([NotNull] QCodeParser.Unary_opContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_lhs"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_lhs([NotNull] QCodeParser.Var_lhsContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_id"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_id([NotNull] QCodeParser.Var_rhs_idContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_pin"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_pin([NotNull] QCodeParser.Var_rhs_pinContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_port"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_port([NotNull] QCodeParser.Var_rhs_portContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_ch"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_ch([NotNull] QCodeParser.Var_rhs_chContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_id_pair"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_id_pair([NotNull] QCodeParser.Var_rhs_id_pairContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_idbit"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_idbit([NotNull] QCodeParser.Var_rhs_idbitContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_number"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_number([NotNull] QCodeParser.Var_rhs_numberContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_float"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_float([NotNull] QCodeParser.Var_rhs_floatContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_table"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_table([NotNull] QCodeParser.Var_rhs_tableContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_func"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_func([NotNull] QCodeParser.Var_rhs_funcContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_port_mask"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_port_mask([NotNull] QCodeParser.Var_rhs_port_maskContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_unary"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_unary([NotNull] QCodeParser.Var_rhs_unaryContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_khz"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_rhs_khz([NotNull] QCodeParser.Var_rhs_khzContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_op_binary_expr"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_op_binary_expr([NotNull] QCodeParser.Var_op_binary_exprContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.var_op_binary_operator"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitVar_op_binary_operator([NotNull] QCodeParser.Var_op_binary_operatorContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.id_pair_expr"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitId_pair_expr([NotNull] QCodeParser.Id_pair_exprContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.port_mask_array"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPort_mask_array([NotNull] QCodeParser.Port_mask_arrayContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.pin_array"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitPin_array([NotNull] QCodeParser.Pin_arrayContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.file_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitFile_stmt([NotNull] QCodeParser.File_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.file_option_stmt"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitFile_option_stmt([NotNull] QCodeParser.File_option_stmtContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.signed_number"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitSigned_number([NotNull] QCodeParser.Signed_numberContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.id_num"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitId_num([NotNull] QCodeParser.Id_numContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.id_port"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitId_port([NotNull] QCodeParser.Id_portContext context) { return VisitChildren(context); }

    /// <summary>
    /// Visit a parse tree produced by <see cref="QCodeParser.id_pin"/>.
    /// <para>
    /// The default implementation returns the result of calling
    /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
    /// </para>
    /// </summary>
    /// <param name="context">The parse tree.</param>
    /// <return>The visitor result.</return>
    public virtual Result VisitId_pin([NotNull] QCodeParser.Id_pinContext context) { return VisitChildren(context); }
}
} // namespace Quaneno.QCode.Syntax.Parser
