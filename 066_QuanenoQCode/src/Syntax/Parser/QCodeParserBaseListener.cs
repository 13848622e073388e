namespace Quaneno.QCode.Syntax.Parser {
using System;
using System.Diagnostics.CodeAnalysis;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This class provides an empty implementation of <see cref="IQCodeParserListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.2")]
[System.CLSCompliant(false)]
public class QCodeParserBaseListener : IQCodeParserListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.file"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFile([NotNull] QCodeParser.FileContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.file"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFile([NotNull] QCodeParser.FileContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_section([NotNull] QCodeParser.Io_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_section([NotNull] QCodeParser.Io_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.id_or_pin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterId_or_pin([NotNull] QCodeParser.Id_or_pinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.id_or_pin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitId_or_pin([NotNull] QCodeParser.Id_or_pinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.id_or_number"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterId_or_number([NotNull] QCodeParser.Id_or_numberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.id_or_number"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitId_or_number([NotNull] QCodeParser.Id_or_numberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_stmt_simple_option"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_stmt_simple_option([NotNull] QCodeParser.Io_stmt_simple_optionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_stmt_simple_option"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_stmt_simple_option([NotNull] QCodeParser.Io_stmt_simple_optionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_stmt_array2D"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_stmt_array2D([NotNull] QCodeParser.Io_stmt_array2DContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_stmt_array2D"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_stmt_array2D([NotNull] QCodeParser.Io_stmt_array2DContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_stmt_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_stmt_array([NotNull] QCodeParser.Io_stmt_arrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_stmt_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_stmt_array([NotNull] QCodeParser.Io_stmt_arrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_array([NotNull] QCodeParser.Io_arrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_array([NotNull] QCodeParser.Io_arrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_option_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_option_assign([NotNull] QCodeParser.Io_option_assignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_option_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_option_assign([NotNull] QCodeParser.Io_option_assignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_option_assign_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_option_assign_value([NotNull] QCodeParser.Io_option_assign_valueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_option_assign_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_option_assign_value([NotNull] QCodeParser.Io_option_assign_valueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_option_assign_key"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_option_assign_key([NotNull] QCodeParser.Io_option_assign_keyContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_option_assign_key"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_option_assign_key([NotNull] QCodeParser.Io_option_assign_keyContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_option_pin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_option_pin([NotNull] QCodeParser.Io_option_pinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_option_pin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_option_pin([NotNull] QCodeParser.Io_option_pinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.iopin_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIopin_section([NotNull] QCodeParser.Iopin_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.iopin_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIopin_section([NotNull] QCodeParser.Iopin_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.iopin_assign_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIopin_assign_stmt([NotNull] QCodeParser.Iopin_assign_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.iopin_assign_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIopin_assign_stmt([NotNull] QCodeParser.Iopin_assign_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.iopin_id_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIopin_id_stmt([NotNull] QCodeParser.Iopin_id_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.iopin_id_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIopin_id_stmt([NotNull] QCodeParser.Iopin_id_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.iopin_rhs_num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIopin_rhs_num([NotNull] QCodeParser.Iopin_rhs_numContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.iopin_rhs_num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIopin_rhs_num([NotNull] QCodeParser.Iopin_rhs_numContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.iopin_rhs_id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIopin_rhs_id([NotNull] QCodeParser.Iopin_rhs_idContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.iopin_rhs_id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIopin_rhs_id([NotNull] QCodeParser.Iopin_rhs_idContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.iopin_rhs_matrix"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIopin_rhs_matrix([NotNull] QCodeParser.Iopin_rhs_matrixContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.iopin_rhs_matrix"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIopin_rhs_matrix([NotNull] QCodeParser.Iopin_rhs_matrixContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.iopin_rhs_mode"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIopin_rhs_mode([NotNull] QCodeParser.Iopin_rhs_modeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.iopin_rhs_mode"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIopin_rhs_mode([NotNull] QCodeParser.Iopin_rhs_modeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.iopin_mode"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIopin_mode([NotNull] QCodeParser.Iopin_modeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.iopin_mode"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIopin_mode([NotNull] QCodeParser.Iopin_modeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_expander_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_expander_section([NotNull] QCodeParser.Io_expander_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_expander_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_expander_section([NotNull] QCodeParser.Io_expander_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_expander_option_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_expander_option_stmt([NotNull] QCodeParser.Io_expander_option_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_expander_option_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_expander_option_stmt([NotNull] QCodeParser.Io_expander_option_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_expander_matrix_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_expander_matrix_stmt([NotNull] QCodeParser.Io_expander_matrix_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_expander_matrix_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_expander_matrix_stmt([NotNull] QCodeParser.Io_expander_matrix_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_expander_pin_setting_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_expander_pin_setting_stmt([NotNull] QCodeParser.Io_expander_pin_setting_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_expander_pin_setting_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_expander_pin_setting_stmt([NotNull] QCodeParser.Io_expander_pin_setting_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_expander_option_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_expander_option_value([NotNull] QCodeParser.Io_expander_option_valueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_expander_option_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_expander_option_value([NotNull] QCodeParser.Io_expander_option_valueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_expander_pin_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_expander_pin_array([NotNull] QCodeParser.Io_expander_pin_arrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_expander_pin_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_expander_pin_array([NotNull] QCodeParser.Io_expander_pin_arrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.io_expander_setting_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIo_expander_setting_array([NotNull] QCodeParser.Io_expander_setting_arrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.io_expander_setting_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIo_expander_setting_array([NotNull] QCodeParser.Io_expander_setting_arrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.symbol_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSymbol_section([NotNull] QCodeParser.Symbol_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.symbol_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSymbol_section([NotNull] QCodeParser.Symbol_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.symbol_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSymbol_stmt([NotNull] QCodeParser.Symbol_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.symbol_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSymbol_stmt([NotNull] QCodeParser.Symbol_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.input_state_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.input_state_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.input_state_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInput_state_stmt([NotNull] QCodeParser.Input_state_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.input_state_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInput_state_stmt([NotNull] QCodeParser.Input_state_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.input_state_updown_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInput_state_updown_path([NotNull] QCodeParser.Input_state_updown_pathContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.input_state_updown_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInput_state_updown_path([NotNull] QCodeParser.Input_state_updown_pathContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.input_state_up_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInput_state_up_path([NotNull] QCodeParser.Input_state_up_pathContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.input_state_up_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInput_state_up_path([NotNull] QCodeParser.Input_state_up_pathContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.inupt_state_down_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInupt_state_down_path([NotNull] QCodeParser.Inupt_state_down_pathContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.inupt_state_down_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInupt_state_down_path([NotNull] QCodeParser.Inupt_state_down_pathContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.input_state_exp0_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInput_state_exp0_section([NotNull] QCodeParser.Input_state_exp0_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.input_state_exp0_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInput_state_exp0_section([NotNull] QCodeParser.Input_state_exp0_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.input_state_exp1_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInput_state_exp1_section([NotNull] QCodeParser.Input_state_exp1_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.input_state_exp1_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInput_state_exp1_section([NotNull] QCodeParser.Input_state_exp1_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.input_state_exp2_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInput_state_exp2_section([NotNull] QCodeParser.Input_state_exp2_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.input_state_exp2_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInput_state_exp2_section([NotNull] QCodeParser.Input_state_exp2_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.input_state_exp3_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInput_state_exp3_section([NotNull] QCodeParser.Input_state_exp3_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.input_state_exp3_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInput_state_exp3_section([NotNull] QCodeParser.Input_state_exp3_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.qfid_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQfid_section([NotNull] QCodeParser.Qfid_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.qfid_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQfid_section([NotNull] QCodeParser.Qfid_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.qfid_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQfid_stmt([NotNull] QCodeParser.Qfid_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.qfid_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQfid_stmt([NotNull] QCodeParser.Qfid_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.melody_mark_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.melody_mark_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.action_mark_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.action_mark_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.pwmio_mark_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPwmio_mark_section([NotNull] QCodeParser.Pwmio_mark_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.pwmio_mark_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPwmio_mark_section([NotNull] QCodeParser.Pwmio_mark_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.wave_mark_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.wave_mark_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.noteon_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNoteon_section([NotNull] QCodeParser.Noteon_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.noteon_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNoteon_section([NotNull] QCodeParser.Noteon_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.mark_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMark_stmt([NotNull] QCodeParser.Mark_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.mark_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMark_stmt([NotNull] QCodeParser.Mark_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.vr_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVr_section([NotNull] QCodeParser.Vr_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.vr_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVr_section([NotNull] QCodeParser.Vr_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.vr_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVr_stmt([NotNull] QCodeParser.Vr_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.vr_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVr_stmt([NotNull] QCodeParser.Vr_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.vr_stmt_option"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVr_stmt_option([NotNull] QCodeParser.Vr_stmt_optionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.vr_stmt_option"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVr_stmt_option([NotNull] QCodeParser.Vr_stmt_optionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.record_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecord_section([NotNull] QCodeParser.Record_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.record_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecord_section([NotNull] QCodeParser.Record_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.record_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecord_stmt([NotNull] QCodeParser.Record_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.record_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecord_stmt([NotNull] QCodeParser.Record_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.record_option"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecord_option([NotNull] QCodeParser.Record_optionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.record_option"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecord_option([NotNull] QCodeParser.Record_optionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.record_block"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecord_block([NotNull] QCodeParser.Record_blockContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.record_block"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecord_block([NotNull] QCodeParser.Record_blockContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.record_detail"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecord_detail([NotNull] QCodeParser.Record_detailContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.record_detail"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecord_detail([NotNull] QCodeParser.Record_detailContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.record_option_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecord_option_value([NotNull] QCodeParser.Record_option_valueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.record_option_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecord_option_value([NotNull] QCodeParser.Record_option_valueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.target_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTarget_path([NotNull] QCodeParser.Target_pathContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.target_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTarget_path([NotNull] QCodeParser.Target_pathContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.output_state_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.output_state_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.output_state_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOutput_state_stmt([NotNull] QCodeParser.Output_state_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.output_state_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOutput_state_stmt([NotNull] QCodeParser.Output_state_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.output_state_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOutput_state_value([NotNull] QCodeParser.Output_state_valueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.output_state_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOutput_state_value([NotNull] QCodeParser.Output_state_valueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.output_state_exp0_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOutput_state_exp0_section([NotNull] QCodeParser.Output_state_exp0_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.output_state_exp0_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOutput_state_exp0_section([NotNull] QCodeParser.Output_state_exp0_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.output_state_exp1_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOutput_state_exp1_section([NotNull] QCodeParser.Output_state_exp1_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.output_state_exp1_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOutput_state_exp1_section([NotNull] QCodeParser.Output_state_exp1_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.output_state_exp2_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOutput_state_exp2_section([NotNull] QCodeParser.Output_state_exp2_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.output_state_exp2_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOutput_state_exp2_section([NotNull] QCodeParser.Output_state_exp2_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.output_state_exp3_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOutput_state_exp3_section([NotNull] QCodeParser.Output_state_exp3_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.output_state_exp3_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOutput_state_exp3_section([NotNull] QCodeParser.Output_state_exp3_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.voice_file_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVoice_file_section([NotNull] QCodeParser.Voice_file_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.voice_file_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVoice_file_section([NotNull] QCodeParser.Voice_file_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.instrument_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInstrument_section([NotNull] QCodeParser.Instrument_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.instrument_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInstrument_section([NotNull] QCodeParser.Instrument_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.voice_file"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVoice_file([NotNull] QCodeParser.Voice_fileContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.voice_file"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVoice_file([NotNull] QCodeParser.Voice_fileContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.voice_param_key"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVoice_param_key([NotNull] QCodeParser.Voice_param_keyContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.voice_param_key"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVoice_param_key([NotNull] QCodeParser.Voice_param_keyContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.voice_param_keyval"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVoice_param_keyval([NotNull] QCodeParser.Voice_param_keyvalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.voice_param_keyval"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVoice_param_keyval([NotNull] QCodeParser.Voice_param_keyvalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.action_file_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAction_file_section([NotNull] QCodeParser.Action_file_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.action_file_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAction_file_section([NotNull] QCodeParser.Action_file_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.pwmio_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPwmio_section([NotNull] QCodeParser.Pwmio_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.pwmio_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPwmio_section([NotNull] QCodeParser.Pwmio_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.pwmio_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPwmio_stmt([NotNull] QCodeParser.Pwmio_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.pwmio_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPwmio_stmt([NotNull] QCodeParser.Pwmio_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.pwmio_config_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPwmio_config_stmt([NotNull] QCodeParser.Pwmio_config_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.pwmio_config_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPwmio_config_stmt([NotNull] QCodeParser.Pwmio_config_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.pwmio_pin_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPwmio_pin_list([NotNull] QCodeParser.Pwmio_pin_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.pwmio_pin_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPwmio_pin_list([NotNull] QCodeParser.Pwmio_pin_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.pwmio_signal_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPwmio_signal_list([NotNull] QCodeParser.Pwmio_signal_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.pwmio_signal_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPwmio_signal_list([NotNull] QCodeParser.Pwmio_signal_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.pwmio_signal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPwmio_signal([NotNull] QCodeParser.Pwmio_signalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.pwmio_signal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPwmio_signal([NotNull] QCodeParser.Pwmio_signalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.action_io_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAction_io_section([NotNull] QCodeParser.Action_io_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.action_io_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAction_io_section([NotNull] QCodeParser.Action_io_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.music_file_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMusic_file_section([NotNull] QCodeParser.Music_file_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.music_file_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMusic_file_section([NotNull] QCodeParser.Music_file_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.mdb_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMdb_section([NotNull] QCodeParser.Mdb_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.mdb_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMdb_section([NotNull] QCodeParser.Mdb_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.touchkey_file_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTouchkey_file_section([NotNull] QCodeParser.Touchkey_file_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.touchkey_file_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTouchkey_file_section([NotNull] QCodeParser.Touchkey_file_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.spi_flash_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSpi_flash_section([NotNull] QCodeParser.Spi_flash_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.spi_flash_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSpi_flash_section([NotNull] QCodeParser.Spi_flash_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.memory_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMemory_section([NotNull] QCodeParser.Memory_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.memory_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMemory_section([NotNull] QCodeParser.Memory_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.envelope_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEnvelope_section([NotNull] QCodeParser.Envelope_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.envelope_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEnvelope_section([NotNull] QCodeParser.Envelope_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.ledstring_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLedstring_section([NotNull] QCodeParser.Ledstring_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.ledstring_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLedstring_section([NotNull] QCodeParser.Ledstring_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.ledstrip_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLedstrip_section([NotNull] QCodeParser.Ledstrip_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.ledstrip_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLedstrip_section([NotNull] QCodeParser.Ledstrip_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.ledstrip_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLedstrip_stmt([NotNull] QCodeParser.Ledstrip_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.ledstrip_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLedstrip_stmt([NotNull] QCodeParser.Ledstrip_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.ledstrip_file_option"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLedstrip_file_option([NotNull] QCodeParser.Ledstrip_file_optionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.ledstrip_file_option"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLedstrip_file_option([NotNull] QCodeParser.Ledstrip_file_optionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.core_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCore_section([NotNull] QCodeParser.Core_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.core_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCore_section([NotNull] QCodeParser.Core_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.table_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTable_section([NotNull] QCodeParser.Table_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.table_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTable_section([NotNull] QCodeParser.Table_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.table_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTable_stmt([NotNull] QCodeParser.Table_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.table_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTable_stmt([NotNull] QCodeParser.Table_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.table_row"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTable_row([NotNull] QCodeParser.Table_rowContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.table_row"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTable_row([NotNull] QCodeParser.Table_rowContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.table_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTable_value([NotNull] QCodeParser.Table_valueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.table_value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTable_value([NotNull] QCodeParser.Table_valueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.variable_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable_section([NotNull] QCodeParser.Variable_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.variable_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable_section([NotNull] QCodeParser.Variable_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.variable_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable_stmt([NotNull] QCodeParser.Variable_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.variable_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable_stmt([NotNull] QCodeParser.Variable_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.variable_id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable_id([NotNull] QCodeParser.Variable_idContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.variable_id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable_id([NotNull] QCodeParser.Variable_idContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.variable_init"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable_init([NotNull] QCodeParser.Variable_initContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.variable_init"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable_init([NotNull] QCodeParser.Variable_initContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.storage_variable_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStorage_variable_section([NotNull] QCodeParser.Storage_variable_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.storage_variable_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStorage_variable_section([NotNull] QCodeParser.Storage_variable_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.asm_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAsm_section([NotNull] QCodeParser.Asm_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.asm_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAsm_section([NotNull] QCodeParser.Asm_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.asm_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAsm_stmt([NotNull] QCodeParser.Asm_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.asm_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAsm_stmt([NotNull] QCodeParser.Asm_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.qio_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQio_section([NotNull] QCodeParser.Qio_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.qio_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQio_section([NotNull] QCodeParser.Qio_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.qio_config_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQio_config_stmt([NotNull] QCodeParser.Qio_config_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.qio_config_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQio_config_stmt([NotNull] QCodeParser.Qio_config_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.qio_config_map_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQio_config_map_list([NotNull] QCodeParser.Qio_config_map_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.qio_config_map_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQio_config_map_list([NotNull] QCodeParser.Qio_config_map_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.qio_config_map"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQio_config_map([NotNull] QCodeParser.Qio_config_mapContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.qio_config_map"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQio_config_map([NotNull] QCodeParser.Qio_config_mapContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.qio_custom_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQio_custom_section([NotNull] QCodeParser.Qio_custom_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.qio_custom_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQio_custom_section([NotNull] QCodeParser.Qio_custom_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.qio_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterQio_stmt([NotNull] QCodeParser.Qio_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.qio_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitQio_stmt([NotNull] QCodeParser.Qio_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.option_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOption_section([NotNull] QCodeParser.Option_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.option_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOption_section([NotNull] QCodeParser.Option_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.option_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOption_assign([NotNull] QCodeParser.Option_assignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.option_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOption_assign([NotNull] QCodeParser.Option_assignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.option_assign_multivalue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOption_assign_multivalue([NotNull] QCodeParser.Option_assign_multivalueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.option_assign_multivalue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOption_assign_multivalue([NotNull] QCodeParser.Option_assign_multivalueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.option_assign_substmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOption_assign_substmt([NotNull] QCodeParser.Option_assign_substmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.option_assign_substmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOption_assign_substmt([NotNull] QCodeParser.Option_assign_substmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.option_sub_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOption_sub_assign([NotNull] QCodeParser.Option_sub_assignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.option_sub_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOption_sub_assign([NotNull] QCodeParser.Option_sub_assignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.option_value_signed_int"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOption_value_signed_int([NotNull] QCodeParser.Option_value_signed_intContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.option_value_signed_int"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOption_value_signed_int([NotNull] QCodeParser.Option_value_signed_intContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.option_value_token"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOption_value_token([NotNull] QCodeParser.Option_value_tokenContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.option_value_token"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOption_value_token([NotNull] QCodeParser.Option_value_tokenContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.c_code_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterC_code_section([NotNull] QCodeParser.C_code_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.c_code_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitC_code_section([NotNull] QCodeParser.C_code_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.c_line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterC_line([NotNull] QCodeParser.C_lineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.c_line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitC_line([NotNull] QCodeParser.C_lineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.path_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPath_section([NotNull] QCodeParser.Path_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.path_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPath_section([NotNull] QCodeParser.Path_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.interrupt_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInterrupt_section([NotNull] QCodeParser.Interrupt_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.interrupt_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInterrupt_section([NotNull] QCodeParser.Interrupt_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.background1_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBackground1_section([NotNull] QCodeParser.Background1_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.background1_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBackground1_section([NotNull] QCodeParser.Background1_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.background2_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBackground2_section([NotNull] QCodeParser.Background2_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.background2_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBackground2_section([NotNull] QCodeParser.Background2_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.background3_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBackground3_section([NotNull] QCodeParser.Background3_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.background3_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBackground3_section([NotNull] QCodeParser.Background3_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.macro_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMacro_section([NotNull] QCodeParser.Macro_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.macro_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMacro_section([NotNull] QCodeParser.Macro_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.sentence_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSentence_section([NotNull] QCodeParser.Sentence_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.sentence_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSentence_section([NotNull] QCodeParser.Sentence_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.subroutine_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSubroutine_section([NotNull] QCodeParser.Subroutine_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.subroutine_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSubroutine_section([NotNull] QCodeParser.Subroutine_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.ir_receive_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIr_receive_section([NotNull] QCodeParser.Ir_receive_sectionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.ir_receive_section"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIr_receive_section([NotNull] QCodeParser.Ir_receive_sectionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.ir_receive_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIr_receive_path([NotNull] QCodeParser.Ir_receive_pathContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.ir_receive_path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIr_receive_path([NotNull] QCodeParser.Ir_receive_pathContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPath([NotNull] QCodeParser.PathContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.path"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPath([NotNull] QCodeParser.PathContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.path_name"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPath_name([NotNull] QCodeParser.Path_nameContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.path_name"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPath_name([NotNull] QCodeParser.Path_nameContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_func"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_func([NotNull] QCodeParser.Cmd_funcContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_func"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_func([NotNull] QCodeParser.Cmd_funcContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_1khz"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_1khz([NotNull] QCodeParser.Cmd_1khzContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_1khz"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_1khz([NotNull] QCodeParser.Cmd_1khzContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_assign_expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_assign_expr([NotNull] QCodeParser.Cmd_assign_exprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_assign_expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_assign_expr([NotNull] QCodeParser.Cmd_assign_exprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_conditional"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_conditional([NotNull] QCodeParser.Cmd_conditionalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_conditional"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_conditional([NotNull] QCodeParser.Cmd_conditionalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_do_while"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_do_while([NotNull] QCodeParser.Cmd_do_whileContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_do_while"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_do_while([NotNull] QCodeParser.Cmd_do_whileContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_strange_tempo"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_strange_tempo([NotNull] QCodeParser.Cmd_strange_tempoContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_strange_tempo"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_strange_tempo([NotNull] QCodeParser.Cmd_strange_tempoContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_while"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_while([NotNull] QCodeParser.Cmd_whileContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_while"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_while([NotNull] QCodeParser.Cmd_whileContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_simple_play"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_simple_play([NotNull] QCodeParser.Cmd_simple_playContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_simple_play"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_simple_play([NotNull] QCodeParser.Cmd_simple_playContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_var_unary2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_var_unary2([NotNull] QCodeParser.Cmd_var_unary2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_var_unary2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_var_unary2([NotNull] QCodeParser.Cmd_var_unary2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_block"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_block([NotNull] QCodeParser.Cmd_blockContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_block"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_block([NotNull] QCodeParser.Cmd_blockContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_for"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_for([NotNull] QCodeParser.Cmd_forContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_for"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_for([NotNull] QCodeParser.Cmd_forContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_assign([NotNull] QCodeParser.Cmd_assignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_assign([NotNull] QCodeParser.Cmd_assignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_conditional2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_conditional2([NotNull] QCodeParser.Cmd_conditional2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_conditional2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_conditional2([NotNull] QCodeParser.Cmd_conditional2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_background"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_background([NotNull] QCodeParser.Cmd_backgroundContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_background"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_background([NotNull] QCodeParser.Cmd_backgroundContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_var_unary"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_var_unary([NotNull] QCodeParser.Cmd_var_unaryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_var_unary"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_var_unary([NotNull] QCodeParser.Cmd_var_unaryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_repeat"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_repeat([NotNull] QCodeParser.Cmd_repeatContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_repeat"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_repeat([NotNull] QCodeParser.Cmd_repeatContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_func_call"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_func_call"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_switch"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_switch([NotNull] QCodeParser.Cmd_switchContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_switch"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_switch([NotNull] QCodeParser.Cmd_switchContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.switch_cond_id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSwitch_cond_id([NotNull] QCodeParser.Switch_cond_idContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.switch_cond_id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSwitch_cond_id([NotNull] QCodeParser.Switch_cond_idContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.switch_cond_id_port_mask"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSwitch_cond_id_port_mask([NotNull] QCodeParser.Switch_cond_id_port_maskContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.switch_cond_id_port_mask"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSwitch_cond_id_port_mask([NotNull] QCodeParser.Switch_cond_id_port_maskContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.switch_cond_func_call"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSwitch_cond_func_call([NotNull] QCodeParser.Switch_cond_func_callContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.switch_cond_func_call"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSwitch_cond_func_call([NotNull] QCodeParser.Switch_cond_func_callContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.switch_path_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSwitch_path_list([NotNull] QCodeParser.Switch_path_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.switch_path_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSwitch_path_list([NotNull] QCodeParser.Switch_path_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.for_decl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFor_decl([NotNull] QCodeParser.For_declContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.for_decl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFor_decl([NotNull] QCodeParser.For_declContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.for_id_num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFor_id_num([NotNull] QCodeParser.For_id_numContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.for_id_num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFor_id_num([NotNull] QCodeParser.For_id_numContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.for_step_id_num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFor_step_id_num([NotNull] QCodeParser.For_step_id_numContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.for_step_id_num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFor_step_id_num([NotNull] QCodeParser.For_step_id_numContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.simple_ch"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSimple_ch([NotNull] QCodeParser.Simple_chContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.simple_ch"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSimple_ch([NotNull] QCodeParser.Simple_chContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.simple_file"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSimple_file([NotNull] QCodeParser.Simple_fileContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.simple_file"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSimple_file([NotNull] QCodeParser.Simple_fileContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_arg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_arg([NotNull] QCodeParser.Cmd_argContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_arg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_arg([NotNull] QCodeParser.Cmd_argContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_arg_register"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_arg_register([NotNull] QCodeParser.Cmd_arg_registerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_arg_register"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_arg_register([NotNull] QCodeParser.Cmd_arg_registerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_arg_pin_mask"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_arg_pin_mask([NotNull] QCodeParser.Cmd_arg_pin_maskContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_arg_pin_mask"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_arg_pin_mask([NotNull] QCodeParser.Cmd_arg_pin_maskContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_arg_token"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_arg_token([NotNull] QCodeParser.Cmd_arg_tokenContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_arg_token"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_arg_token([NotNull] QCodeParser.Cmd_arg_tokenContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_cmp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_cond_expr_cmp([NotNull] QCodeParser.Cmd_cond_expr_cmpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_cmp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_cond_expr_cmp([NotNull] QCodeParser.Cmd_cond_expr_cmpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_cond_expr_func([NotNull] QCodeParser.Cmd_cond_expr_funcContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_cond_expr_func([NotNull] QCodeParser.Cmd_cond_expr_funcContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func_not"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_cond_expr_func_not([NotNull] QCodeParser.Cmd_cond_expr_func_notContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func_not"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_cond_expr_func_not([NotNull] QCodeParser.Cmd_cond_expr_func_notContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func_cmp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_cond_expr_func_cmp([NotNull] QCodeParser.Cmd_cond_expr_func_cmpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func_cmp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_cond_expr_func_cmp([NotNull] QCodeParser.Cmd_cond_expr_func_cmpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_port"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_cond_expr_port([NotNull] QCodeParser.Cmd_cond_expr_portContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_port"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_cond_expr_port([NotNull] QCodeParser.Cmd_cond_expr_portContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_port_not"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmd_cond_expr_port_not([NotNull] QCodeParser.Cmd_cond_expr_port_notContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_port_not"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmd_cond_expr_port_not([NotNull] QCodeParser.Cmd_cond_expr_port_notContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cond_target_name"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCond_target_name([NotNull] QCodeParser.Cond_target_nameContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cond_target_name"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCond_target_name([NotNull] QCodeParser.Cond_target_nameContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.cond_target_cmds"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCond_target_cmds([NotNull] QCodeParser.Cond_target_cmdsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.cond_target_cmds"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCond_target_cmds([NotNull] QCodeParser.Cond_target_cmdsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.compare_op"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCompare_op([NotNull] QCodeParser.Compare_opContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.compare_op"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCompare_op([NotNull] QCodeParser.Compare_opContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_op_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_op_assign([NotNull] QCodeParser.Var_op_assignContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_op_assign"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_op_assign([NotNull] QCodeParser.Var_op_assignContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.unary_op"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnary_op([NotNull] QCodeParser.Unary_opContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.unary_op"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnary_op([NotNull] QCodeParser.Unary_opContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_lhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_lhs([NotNull] QCodeParser.Var_lhsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_lhs"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_lhs([NotNull] QCodeParser.Var_lhsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_id([NotNull] QCodeParser.Var_rhs_idContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_id([NotNull] QCodeParser.Var_rhs_idContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_pin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_pin([NotNull] QCodeParser.Var_rhs_pinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_pin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_pin([NotNull] QCodeParser.Var_rhs_pinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_port"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_port([NotNull] QCodeParser.Var_rhs_portContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_port"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_port([NotNull] QCodeParser.Var_rhs_portContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_ch"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_ch([NotNull] QCodeParser.Var_rhs_chContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_ch"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_ch([NotNull] QCodeParser.Var_rhs_chContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_id_pair"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_id_pair([NotNull] QCodeParser.Var_rhs_id_pairContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_id_pair"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_id_pair([NotNull] QCodeParser.Var_rhs_id_pairContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_idbit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_idbit([NotNull] QCodeParser.Var_rhs_idbitContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_idbit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_idbit([NotNull] QCodeParser.Var_rhs_idbitContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_number"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_number([NotNull] QCodeParser.Var_rhs_numberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_number"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_number([NotNull] QCodeParser.Var_rhs_numberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_float"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_float([NotNull] QCodeParser.Var_rhs_floatContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_float"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_float([NotNull] QCodeParser.Var_rhs_floatContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_table"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_table([NotNull] QCodeParser.Var_rhs_tableContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_table"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_table([NotNull] QCodeParser.Var_rhs_tableContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_func"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_func([NotNull] QCodeParser.Var_rhs_funcContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_func"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_func([NotNull] QCodeParser.Var_rhs_funcContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_port_mask"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_port_mask([NotNull] QCodeParser.Var_rhs_port_maskContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_port_mask"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_port_mask([NotNull] QCodeParser.Var_rhs_port_maskContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_unary"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_unary([NotNull] QCodeParser.Var_rhs_unaryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_unary"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_unary([NotNull] QCodeParser.Var_rhs_unaryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_rhs_khz"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_rhs_khz([NotNull] QCodeParser.Var_rhs_khzContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_rhs_khz"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_rhs_khz([NotNull] QCodeParser.Var_rhs_khzContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_op_binary_expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_op_binary_expr([NotNull] QCodeParser.Var_op_binary_exprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_op_binary_expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_op_binary_expr([NotNull] QCodeParser.Var_op_binary_exprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.var_op_binary_operator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVar_op_binary_operator([NotNull] QCodeParser.Var_op_binary_operatorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.var_op_binary_operator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVar_op_binary_operator([NotNull] QCodeParser.Var_op_binary_operatorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.id_pair_expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterId_pair_expr([NotNull] QCodeParser.Id_pair_exprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.id_pair_expr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitId_pair_expr([NotNull] QCodeParser.Id_pair_exprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.port_mask_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPort_mask_array([NotNull] QCodeParser.Port_mask_arrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.port_mask_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPort_mask_array([NotNull] QCodeParser.Port_mask_arrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.pin_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPin_array([NotNull] QCodeParser.Pin_arrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.pin_array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPin_array([NotNull] QCodeParser.Pin_arrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.file_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFile_stmt([NotNull] QCodeParser.File_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.file_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFile_stmt([NotNull] QCodeParser.File_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.file_option_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFile_option_stmt([NotNull] QCodeParser.File_option_stmtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.file_option_stmt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFile_option_stmt([NotNull] QCodeParser.File_option_stmtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.signed_number"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSigned_number([NotNull] QCodeParser.Signed_numberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.signed_number"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSigned_number([NotNull] QCodeParser.Signed_numberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.id_num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterId_num([NotNull] QCodeParser.Id_numContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.id_num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitId_num([NotNull] QCodeParser.Id_numContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.id_port"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterId_port([NotNull] QCodeParser.Id_portContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.id_port"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitId_port([NotNull] QCodeParser.Id_portContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="QCodeParser.id_pin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterId_pin([NotNull] QCodeParser.Id_pinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="QCodeParser.id_pin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitId_pin([NotNull] QCodeParser.Id_pinContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace Quaneno.QCode.Syntax.Parser
