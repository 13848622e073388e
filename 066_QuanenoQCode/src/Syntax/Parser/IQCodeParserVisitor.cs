namespace Quaneno.QCode.Syntax.Parser {
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;

    /// <summary>
    /// This interface defines a complete generic visitor for a parse tree produced
    /// by <see cref="QCodeParser"/>.
    /// </summary>
    /// <typeparam name="Result">The return type of the visit operation.</typeparam>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.2")]
    [System.CLSCompliant(false)]
    public interface IQCodeParserVisitor<Result> : IParseTreeVisitor<Result> {
        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.file"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFile([NotNull] QCodeParser.FileContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_section([NotNull] QCodeParser.Io_sectionContext context);


        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.id_or_pin"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitId_or_pin([NotNull] QCodeParser.Id_or_pinContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.id_or_number"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitId_or_number([NotNull] QCodeParser.Id_or_numberContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_stmt_simple_option"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_stmt_simple_option([NotNull] QCodeParser.Io_stmt_simple_optionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_stmt_array2D"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_stmt_array2D([NotNull] QCodeParser.Io_stmt_array2DContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_stmt_array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_stmt_array([NotNull] QCodeParser.Io_stmt_arrayContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_array([NotNull] QCodeParser.Io_arrayContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_option_assign"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_option_assign([NotNull] QCodeParser.Io_option_assignContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_option_assign_value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_option_assign_value([NotNull] QCodeParser.Io_option_assign_valueContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_option_assign_key"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_option_assign_key([NotNull] QCodeParser.Io_option_assign_keyContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_option_pin"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_option_pin([NotNull] QCodeParser.Io_option_pinContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.iopin_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIopin_section([NotNull] QCodeParser.Iopin_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.iopin_assign_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIopin_assign_stmt([NotNull] QCodeParser.Iopin_assign_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.iopin_id_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIopin_id_stmt([NotNull] QCodeParser.Iopin_id_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.iopin_rhs_num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIopin_rhs_num([NotNull] QCodeParser.Iopin_rhs_numContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.iopin_rhs_id"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIopin_rhs_id([NotNull] QCodeParser.Iopin_rhs_idContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.iopin_rhs_matrix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIopin_rhs_matrix([NotNull] QCodeParser.Iopin_rhs_matrixContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.iopin_rhs_mode"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIopin_rhs_mode([NotNull] QCodeParser.Iopin_rhs_modeContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.iopin_mode"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIopin_mode([NotNull] QCodeParser.Iopin_modeContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_expander_section([NotNull] QCodeParser.Io_expander_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_option_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_expander_option_stmt([NotNull] QCodeParser.Io_expander_option_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_matrix_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_expander_matrix_stmt([NotNull] QCodeParser.Io_expander_matrix_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_pin_setting_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_expander_pin_setting_stmt([NotNull] QCodeParser.Io_expander_pin_setting_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_option_value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_expander_option_value([NotNull] QCodeParser.Io_expander_option_valueContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_pin_array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_expander_pin_array([NotNull] QCodeParser.Io_expander_pin_arrayContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.io_expander_setting_array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIo_expander_setting_array([NotNull] QCodeParser.Io_expander_setting_arrayContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.symbol_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSymbol_section([NotNull] QCodeParser.Symbol_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.symbol_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSymbol_stmt([NotNull] QCodeParser.Symbol_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.input_state_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.input_state_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInput_state_stmt([NotNull] QCodeParser.Input_state_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.input_state_updown_path"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInput_state_updown_path([NotNull] QCodeParser.Input_state_updown_pathContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.input_state_up_path"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInput_state_up_path([NotNull] QCodeParser.Input_state_up_pathContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.inupt_state_down_path"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInupt_state_down_path([NotNull] QCodeParser.Inupt_state_down_pathContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.input_state_exp0_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInput_state_exp0_section([NotNull] QCodeParser.Input_state_exp0_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.input_state_exp1_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInput_state_exp1_section([NotNull] QCodeParser.Input_state_exp1_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.input_state_exp2_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInput_state_exp2_section([NotNull] QCodeParser.Input_state_exp2_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.input_state_exp3_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInput_state_exp3_section([NotNull] QCodeParser.Input_state_exp3_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.qfid_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitQfid_section([NotNull] QCodeParser.Qfid_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.qfid_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitQfid_stmt([NotNull] QCodeParser.Qfid_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.melody_mark_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.action_mark_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_mark_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPwmio_mark_section([NotNull] QCodeParser.Pwmio_mark_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.wave_mark_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.noteon_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitNoteon_section([NotNull] QCodeParser.Noteon_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.mark_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMark_stmt([NotNull] QCodeParser.Mark_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.vr_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVr_section([NotNull] QCodeParser.Vr_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.vr_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVr_stmt([NotNull] QCodeParser.Vr_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.vr_stmt_option"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVr_stmt_option([NotNull] QCodeParser.Vr_stmt_optionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.record_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitRecord_section([NotNull] QCodeParser.Record_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.record_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitRecord_stmt([NotNull] QCodeParser.Record_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.record_option"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitRecord_option([NotNull] QCodeParser.Record_optionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.record_block"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitRecord_block([NotNull] QCodeParser.Record_blockContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.record_detail"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitRecord_detail([NotNull] QCodeParser.Record_detailContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.record_option_value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitRecord_option_value([NotNull] QCodeParser.Record_option_valueContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.target_path"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitTarget_path([NotNull] QCodeParser.Target_pathContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.output_state_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.output_state_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOutput_state_stmt([NotNull] QCodeParser.Output_state_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.output_state_value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOutput_state_value([NotNull] QCodeParser.Output_state_valueContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.output_state_exp0_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOutput_state_exp0_section([NotNull] QCodeParser.Output_state_exp0_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.output_state_exp1_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOutput_state_exp1_section([NotNull] QCodeParser.Output_state_exp1_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.output_state_exp2_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOutput_state_exp2_section([NotNull] QCodeParser.Output_state_exp2_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.output_state_exp3_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOutput_state_exp3_section([NotNull] QCodeParser.Output_state_exp3_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.voice_file_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVoice_file_section([NotNull] QCodeParser.Voice_file_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.instrument_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInstrument_section([NotNull] QCodeParser.Instrument_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.voice_file"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVoice_file([NotNull] QCodeParser.Voice_fileContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.voice_param_key"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVoice_param_key([NotNull] QCodeParser.Voice_param_keyContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.voice_param_keyval"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVoice_param_keyval([NotNull] QCodeParser.Voice_param_keyvalContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.action_file_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAction_file_section([NotNull] QCodeParser.Action_file_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPwmio_section([NotNull] QCodeParser.Pwmio_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPwmio_stmt([NotNull] QCodeParser.Pwmio_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_config_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPwmio_config_stmt([NotNull] QCodeParser.Pwmio_config_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_pin_list"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPwmio_pin_list([NotNull] QCodeParser.Pwmio_pin_listContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_signal_list"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPwmio_signal_list([NotNull] QCodeParser.Pwmio_signal_listContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.pwmio_signal"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPwmio_signal([NotNull] QCodeParser.Pwmio_signalContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.action_io_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAction_io_section([NotNull] QCodeParser.Action_io_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.music_file_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMusic_file_section([NotNull] QCodeParser.Music_file_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.mdb_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMdb_section([NotNull] QCodeParser.Mdb_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.touchkey_file_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitTouchkey_file_section([NotNull] QCodeParser.Touchkey_file_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.spi_flash_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSpi_flash_section([NotNull] QCodeParser.Spi_flash_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.memory_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMemory_section([NotNull] QCodeParser.Memory_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.envelope_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitEnvelope_section([NotNull] QCodeParser.Envelope_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.ledstring_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLedstring_section([NotNull] QCodeParser.Ledstring_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.ledstrip_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLedstrip_section([NotNull] QCodeParser.Ledstrip_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.ledstrip_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLedstrip_stmt([NotNull] QCodeParser.Ledstrip_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.ledstrip_file_option"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLedstrip_file_option([NotNull] QCodeParser.Ledstrip_file_optionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.core_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCore_section([NotNull] QCodeParser.Core_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.table_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitTable_section([NotNull] QCodeParser.Table_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.table_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitTable_stmt([NotNull] QCodeParser.Table_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.table_row"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitTable_row([NotNull] QCodeParser.Table_rowContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.table_value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitTable_value([NotNull] QCodeParser.Table_valueContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.variable_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVariable_section([NotNull] QCodeParser.Variable_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.variable_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVariable_stmt([NotNull] QCodeParser.Variable_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.variable_id"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVariable_id([NotNull] QCodeParser.Variable_idContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.variable_init"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVariable_init([NotNull] QCodeParser.Variable_initContext context);
        
        Result VisitStorage_variable_section([NotNull] QCodeParser.Storage_variable_sectionContext context);
        
        
        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.asm_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAsm_section([NotNull] QCodeParser.Asm_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.asm_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitAsm_stmt([NotNull] QCodeParser.Asm_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.qio_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitQio_section([NotNull] QCodeParser.Qio_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.qio_config_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitQio_config_stmt([NotNull] QCodeParser.Qio_config_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.qio_config_map_list"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitQio_config_map_list([NotNull] QCodeParser.Qio_config_map_listContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.qio_config_map"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitQio_config_map([NotNull] QCodeParser.Qio_config_mapContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.qio_custom_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitQio_custom_section([NotNull] QCodeParser.Qio_custom_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.qio_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitQio_stmt([NotNull] QCodeParser.Qio_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.option_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOption_section([NotNull] QCodeParser.Option_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.option_assign"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOption_assign([NotNull] QCodeParser.Option_assignContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.option_assign_multivalue"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOption_assign_multivalue([NotNull] QCodeParser.Option_assign_multivalueContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.option_assign_substmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOption_assign_substmt([NotNull] QCodeParser.Option_assign_substmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.option_sub_assign"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOption_sub_assign([NotNull] QCodeParser.Option_sub_assignContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.option_value_signed_int"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOption_value_signed_int([NotNull] QCodeParser.Option_value_signed_intContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.option_value_token"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitOption_value_token([NotNull] QCodeParser.Option_value_tokenContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.c_code_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitC_code_section([NotNull] QCodeParser.C_code_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.c_line"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitC_line([NotNull] QCodeParser.C_lineContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.path_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPath_section([NotNull] QCodeParser.Path_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.interrupt_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInterrupt_section([NotNull] QCodeParser.Interrupt_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.background1_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBackground1_section([NotNull] QCodeParser.Background1_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.background2_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBackground2_section([NotNull] QCodeParser.Background2_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.background3_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitBackground3_section([NotNull] QCodeParser.Background3_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.macro_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMacro_section([NotNull] QCodeParser.Macro_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.sentence_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSentence_section([NotNull] QCodeParser.Sentence_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.subroutine_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSubroutine_section([NotNull] QCodeParser.Subroutine_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.ir_receive_section"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIr_receive_section([NotNull] QCodeParser.Ir_receive_sectionContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.ir_receive_path"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitIr_receive_path([NotNull] QCodeParser.Ir_receive_pathContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.path"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPath([NotNull] QCodeParser.PathContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.path_name"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPath_name([NotNull] QCodeParser.Path_nameContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_func"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_func([NotNull] QCodeParser.Cmd_funcContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_1khz"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_1khz([NotNull] QCodeParser.Cmd_1khzContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_assign_expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_assign_expr([NotNull] QCodeParser.Cmd_assign_exprContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_conditional"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_conditional([NotNull] QCodeParser.Cmd_conditionalContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_do_while"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_do_while([NotNull] QCodeParser.Cmd_do_whileContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_strange_tempo"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_strange_tempo([NotNull] QCodeParser.Cmd_strange_tempoContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_while"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_while([NotNull] QCodeParser.Cmd_whileContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_simple_play"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_simple_play([NotNull] QCodeParser.Cmd_simple_playContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_var_unary2"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_var_unary2([NotNull] QCodeParser.Cmd_var_unary2Context context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_block"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_block([NotNull] QCodeParser.Cmd_blockContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_for"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_for([NotNull] QCodeParser.Cmd_forContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_assign"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_assign([NotNull] QCodeParser.Cmd_assignContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_conditional2"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_conditional2([NotNull] QCodeParser.Cmd_conditional2Context context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_background"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_background([NotNull] QCodeParser.Cmd_backgroundContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_var_unary"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_var_unary([NotNull] QCodeParser.Cmd_var_unaryContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_repeat"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_repeat([NotNull] QCodeParser.Cmd_repeatContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_func_call"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_switch"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_switch([NotNull] QCodeParser.Cmd_switchContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.switch_cond_id"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSwitch_cond_id([NotNull] QCodeParser.Switch_cond_idContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.switch_cond_id_port_mask"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSwitch_cond_id_port_mask([NotNull] QCodeParser.Switch_cond_id_port_maskContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.switch_cond_func_call"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSwitch_cond_func_call([NotNull] QCodeParser.Switch_cond_func_callContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.switch_path_list"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSwitch_path_list([NotNull] QCodeParser.Switch_path_listContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.for_decl"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFor_decl([NotNull] QCodeParser.For_declContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.for_id_num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFor_id_num([NotNull] QCodeParser.For_id_numContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.for_step_id_num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFor_step_id_num([NotNull] QCodeParser.For_step_id_numContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.simple_ch"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSimple_ch([NotNull] QCodeParser.Simple_chContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.simple_file"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSimple_file([NotNull] QCodeParser.Simple_fileContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_arg"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_arg([NotNull] QCodeParser.Cmd_argContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_arg_register"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_arg_register([NotNull] QCodeParser.Cmd_arg_registerContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_arg_pin_mask"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_arg_pin_mask([NotNull] QCodeParser.Cmd_arg_pin_maskContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_arg_token"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_arg_token([NotNull] QCodeParser.Cmd_arg_tokenContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_cmp"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_cond_expr_cmp([NotNull] QCodeParser.Cmd_cond_expr_cmpContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_cond_expr_func([NotNull] QCodeParser.Cmd_cond_expr_funcContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func_not"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_cond_expr_func_not([NotNull] QCodeParser.Cmd_cond_expr_func_notContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_func_cmp"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_cond_expr_func_cmp([NotNull] QCodeParser.Cmd_cond_expr_func_cmpContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_port"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_cond_expr_port([NotNull] QCodeParser.Cmd_cond_expr_portContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cmd_cond_expr_port_not"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCmd_cond_expr_port_not([NotNull] QCodeParser.Cmd_cond_expr_port_notContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cond_target_name"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCond_target_name([NotNull] QCodeParser.Cond_target_nameContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.cond_target_cmds"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCond_target_cmds([NotNull] QCodeParser.Cond_target_cmdsContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.compare_op"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCompare_op([NotNull] QCodeParser.Compare_opContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_op_assign"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_op_assign([NotNull] QCodeParser.Var_op_assignContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.unary_op"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitUnary_op([NotNull] QCodeParser.Unary_opContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_lhs"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_lhs([NotNull] QCodeParser.Var_lhsContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_id"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_id([NotNull] QCodeParser.Var_rhs_idContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_pin"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_pin([NotNull] QCodeParser.Var_rhs_pinContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_port"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_port([NotNull] QCodeParser.Var_rhs_portContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_ch"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_ch([NotNull] QCodeParser.Var_rhs_chContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_id_pair"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_id_pair([NotNull] QCodeParser.Var_rhs_id_pairContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_idbit"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_idbit([NotNull] QCodeParser.Var_rhs_idbitContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_number"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_number([NotNull] QCodeParser.Var_rhs_numberContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_float"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_float([NotNull] QCodeParser.Var_rhs_floatContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_table"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_table([NotNull] QCodeParser.Var_rhs_tableContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_func"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_func([NotNull] QCodeParser.Var_rhs_funcContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_port_mask"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_port_mask([NotNull] QCodeParser.Var_rhs_port_maskContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_unary"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_unary([NotNull] QCodeParser.Var_rhs_unaryContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_rhs_khz"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_rhs_khz([NotNull] QCodeParser.Var_rhs_khzContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_op_binary_expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_op_binary_expr([NotNull] QCodeParser.Var_op_binary_exprContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.var_op_binary_operator"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitVar_op_binary_operator([NotNull] QCodeParser.Var_op_binary_operatorContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.id_pair_expr"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitId_pair_expr([NotNull] QCodeParser.Id_pair_exprContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.port_mask_array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPort_mask_array([NotNull] QCodeParser.Port_mask_arrayContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.pin_array"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitPin_array([NotNull] QCodeParser.Pin_arrayContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.file_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFile_stmt([NotNull] QCodeParser.File_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.file_option_stmt"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFile_option_stmt([NotNull] QCodeParser.File_option_stmtContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.signed_number"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSigned_number([NotNull] QCodeParser.Signed_numberContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.id_num"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitId_num([NotNull] QCodeParser.Id_numContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.id_port"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitId_port([NotNull] QCodeParser.Id_portContext context);

        /// <summary>
        /// Visit a parse tree produced by <see cref="QCodeParser.id_pin"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitId_pin([NotNull] QCodeParser.Id_pinContext context);
    }
}
