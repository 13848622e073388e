/*
 * Parser grammar of the Q-Code script language. SyntaxTreeVisitor builds the syntax tree from the
 * contexts of these rules; the labels (#...) are the visitor methods of the alternatives.
 *   antlr4 -Dlanguage=CSharp -package Quaneno.QCode.Syntax.Parser -visitor QCodeParser.g4
 */
parser grammar QCodeParser;

options { tokenVocab = QCodeLexer; }

file
    : ( io_section | iopin_section | io_expander_section | symbol_section
      | input_state_section | input_state_exp0_section | input_state_exp1_section
      | input_state_exp2_section | input_state_exp3_section | qfid_section
      | melody_mark_section | action_mark_section | pwmio_mark_section | wave_mark_section
      | noteon_section | vr_section | record_section
      | output_state_section | output_state_exp0_section | output_state_exp1_section
      | output_state_exp2_section | output_state_exp3_section
      | voice_file_section | instrument_section | action_file_section | pwmio_section
      | action_io_section | music_file_section | mdb_section | touchkey_file_section
      | spi_flash_section | memory_section | envelope_section | ledstring_section
      | ledstrip_section | core_section | table_section | variable_section
      | storage_variable_section | asm_section | qio_section | qio_custom_section
      | option_section | c_code_section | path_section | interrupt_section
      | background1_section | background2_section | background3_section | macro_section
      | sentence_section | subroutine_section | ir_receive_section
      )* EOF
    ;

// [I/O]
io_section : IO_SECTION io_stmt* ;

io_stmt
    : id_or_pin EQU io_array STAR io_array      # io_stmt_array2D
    | id_or_pin EQU io_array                    # io_stmt_array
    | id_or_pin EQU id_or_number                # io_stmt_simple_option
    ;

id_or_pin : ID | PIN | PORT ;

id_or_number : ID | NUMBER ;

io_array : LBRACKET ( ( io_option_assign | io_option_pin ) ( COMMA ( io_option_assign | io_option_pin ) )* )? RBRACKET ;

io_option_assign : io_option_assign_key COLON io_option_assign_value ;

io_option_assign_value : ID | PIN | NUMBER ;

io_option_assign_key : ID | PORT | PIN ;

io_option_pin : PIN | GND | VDD ;

// [I/O Pin]
iopin_section : IOPIN_SECTION iopin_stmt* ;

iopin_stmt
    : ID EQU iopin_rhs                          # iopin_assign_stmt
    | ID                                        # iopin_id_stmt
    ;

iopin_rhs
    : NUMBER STAR NUMBER                        # iopin_rhs_matrix
    | NUMBER                                    # iopin_rhs_num
    | ID                                        # iopin_rhs_id
    | LBRACKET iopin_mode ( COMMA iopin_mode )* RBRACKET   # iopin_rhs_mode
    ;

iopin_mode : ID+ ;

// [I/O Expander]
io_expander_section : IO_EXPANDER_SECTION io_expander_stmt* ;

io_expander_stmt
    : ID EQU io_expander_pin_array STAR io_expander_pin_array   # io_expander_matrix_stmt
    | ID EQU io_expander_option_value                           # io_expander_option_stmt
    | PIN EQU io_expander_setting_array                         # io_expander_pin_setting_stmt
    ;

io_expander_option_value : ID | NUMBER | PIN | PORT | FLOAT | KHZ | MHZ | HZ | TIME_MS | TIME_US | TIME_S ;

io_expander_pin_array : LBRACKET io_option_pin ( COMMA io_option_pin )* RBRACKET ;

io_expander_setting_array : LBRACKET io_option_assign ( COMMA io_option_assign )* RBRACKET ;

// [Symbol]
symbol_section : SYMBOL_SECTION symbol_stmt* ;

symbol_stmt : ID EQU var_rhs? ;

// [Input State]
input_state_section : INPUT_STATE_SECTION input_state_stmt* ;

input_state_stmt : ID COLON input_state_path* ;

input_state_path
    : ID SLASH ID                               # input_state_updown_path
    | ID                                        # input_state_up_path
    | SLASH ID                                  # inupt_state_down_path
    ;

input_state_exp0_section : INPUT_STATE_EXP0_SECTION input_state_stmt* ;

input_state_exp1_section : INPUT_STATE_EXP1_SECTION input_state_stmt* ;

input_state_exp2_section : INPUT_STATE_EXP2_SECTION input_state_stmt* ;

input_state_exp3_section : INPUT_STATE_EXP3_SECTION input_state_stmt* ;

// [QFID]
qfid_section : QFID_SECTION qfid_stmt* ;

qfid_stmt : ID COLON input_state_path* ;

// mark sections
melody_mark_section : MELODYMARK_STATE_SECTION mark_stmt* ;

action_mark_section : ACTIONMARK_SECTION mark_stmt* ;

pwmio_mark_section : PWMIO_MARK_SECTION mark_stmt* ;

wave_mark_section : WAVE_MARK_SECTION mark_stmt* ;

noteon_section : NOTEON_SECTION mark_stmt* ;

mark_stmt : ID COLON target_path* ;

// [VR]
vr_section : VR_SECTION vr_stmt* ;

vr_stmt : vr_stmt_option | ID ;

vr_stmt_option : ID EQU ID ;

// [Record]
record_section : RECORD_SECTION record_stmt* ;

record_stmt : record_block | record_option ;

record_option : ID EQU record_option_value ;

record_block : ID EQU LBRACKET record_detail ( COMMA record_detail )* RBRACKET ;

record_detail : ID COLON record_option_value ;

record_option_value : ID | NUMBER | FLOAT | SIZE | TIME_S | TIME_MS | TIME_US | HZ | KHZ | MHZ | PERCENT | PIN ;

target_path : ID ;

// [Output State]
output_state_section : OUTPUT_STATE_SECTION output_state_stmt* ;

output_state_stmt : ID COLON output_state_value* ;

output_state_value : ID | NUMBER ;

output_state_exp0_section : OUTPUT_STATE_EXP0_SECTION output_state_stmt* ;

output_state_exp1_section : OUTPUT_STATE_EXP1_SECTION output_state_stmt* ;

output_state_exp2_section : OUTPUT_STATE_EXP2_SECTION output_state_stmt* ;

output_state_exp3_section : OUTPUT_STATE_EXP3_SECTION output_state_stmt* ;

// file sections
voice_file_section : VOICE_FILE_SECTION voice_file* ;

instrument_section : INSTRUMENT_SECTION voice_file* ;

voice_file : ID EQU ID ( ( COMMA | SLASH ) voice_param? )* ;

voice_param
    : ID EQU ( ID | NUMBER )                    # voice_param_keyval
    | ( ID | NUMBER )                           # voice_param_key
    ;

action_file_section : ACTION_SECTION voice_file* ;

// [PWM-IO], [Action]
pwmio_section : PWMIO_SECTION pwmio_stmt* ;

pwmio_stmt : pwmio_config_stmt | option_assign ;

pwmio_config_stmt : ID EQU ( pwmio_pin_list | pwmio_signal_list ) ;

pwmio_pin_list : LBRACKET PIN ( COMMA PIN )* RBRACKET ;

pwmio_signal_list : LBRACKET pwmio_signal ( COMMA pwmio_signal )* RBRACKET ;

pwmio_signal : SIMPLE_FILENAME | ID ;

action_io_section : ACTIONIO_SECTION pwmio_stmt* ;

music_file_section : MUSIC_SECTION voice_file* ;

mdb_section : MDB_SECTION file_stmt* ;

touchkey_file_section : TOUCHKEY_FILE_SECTION file_stmt* ;

spi_flash_section : SPI_FLASH_SECTION file_option_stmt* ;

memory_section : MEMORY_SECTION file_option_stmt* ;

envelope_section : ENVELOPE_SECTION file_option_stmt* ;

ledstring_section : LEDSTRING_SECTION file_option_stmt* ;

// [LED Strip]
ledstrip_section : LEDSTRIP_SECTION ledstrip_stmt* ;

ledstrip_stmt : ID EQU ( ID | NUMBER ) ( COMMA ledstrip_file_option? )* ;

ledstrip_file_option : ID EQU ( ID | NUMBER ) ;

core_section : CORE_SECTION file_option_stmt* ;

// [Table]
table_section : TABLE_SECTION table_stmt* ;

table_stmt : ID COLON LBRACE ( table_row | COMMA )* RBRACE ;

table_row : LBRACKET ( table_value | COMMA )* RBRACKET ;

table_value : ID | signed_number ;

// [Variable], [Storage Variable]
variable_section : VARIABLE_SECTION variable_stmt* ;

variable_stmt : ID COLON ( variable_def ( COMMA variable_def )* )? ;

variable_def
    : ID EQU signed_number                      # variable_init
    | ID                                        # variable_id
    ;

storage_variable_section : STORAGE_VARIABLE_SECTION variable_stmt* ;

// [ASM]
asm_section : ASM_SECTION asm_stmt* ;

asm_stmt : ID LBRACE ASM_LINE* RBRACE ;

// [QIO]
qio_section : QIO_SECTION qio_config_stmt* ;

qio_config_stmt : ID EQU qio_config_map_list | option_assign ;

qio_config_map_list : LBRACKET qio_config_map ( COMMA qio_config_map )* RBRACKET ;

qio_config_map : PIN COLON ID ;

qio_custom_section : QIO_CUSTOM_SECTION qio_stmt* ;

qio_stmt : LBRACE ASM_LINE* RBRACE ;

// [Option]
option_section : OPTION_SECTION option_assign* ;

option_assign : ID EQU option_assign_value? ;

option_assign_value
    : option_value LBRACE option_sub_assign* RBRACE                     # option_assign_substmt
    | option_value ( ( ADD | COMMA ) option_value )*                    # option_assign_multivalue
    ;

option_sub_assign : ID EQU option_value ;

option_value
    : ( ADD | SUB )? NUMBER                     # option_value_signed_int
    | ( ID | PIN | PORT | FLOAT | PERCENT | TIME_S | TIME_MS | TIME_US | MHZ | KHZ | HZ | SIZE
      | OPTION_V30 | OPTION_V45 | OPTION_FD | OPTION_PW | OPTION_PS | OPTION_FREQ_38
      | OPTION_FREQ_55 | OPTION_FREQ_125 | C_RAW_TEXT | STRING | CH | ID_BIT | SIMPLE_FILENAME
      | ALIAS )                                 # option_value_token
    ;

c_code_section : C_CODE_SECTION c_line* ;

c_line : C_RAW_TEXT ;

// path sections
path_section : PATH_SECTION path* ;

interrupt_section : INTERRUPT_SECTION path* ;

background1_section : BACKGROUND1_SECTION path* ;

background2_section : BACKGROUND2_SECTION path* ;

background3_section : BACKGROUND3_SECTION path* ;

macro_section : MACRO_SECTION path* ;

sentence_section : SENTENCE_SECTION path* ;

subroutine_section : SUBROUTINE_SECTION path* ;

ir_receive_section : IR_RECEIVE_SECTION ir_receive_path* ;

ir_receive_path : IR_PATH_NAME COLON cmd? ( COMMA cmd? )* ;

path : path_name COLON cmd? ( COMMA cmd? )* ;

path_name : ID ;

cmd
    : cmd AND LBRACKET ( ID ( COMMA ID )* )? RBRACKET                   # cmd_background
    | cmd STAR NUMBER                                                   # cmd_repeat
    | ( PIN | ID ) EQU KHZ LQUOTE cmd_arg? RQUOTE                       # cmd_1khz
    | var_lhs EQU var_op_binary_expr                                    # cmd_assign_expr
    | var_lhs var_op_assign var_rhs                                     # cmd_assign
    | var_lhs unary_op                                                  # cmd_var_unary
    | NOT var_lhs                                                       # cmd_var_unary2
    | ID ( ADD | SUB ) NUMBER                                           # cmd_strange_tempo
    | cond_expr QUESTION cond_target ( COLON cond_target )?             # cmd_conditional
    | IF LQUOTE cond_expr RQUOTE cond_target ( ELSE cond_target )?      # cmd_conditional2
    | DO LBRACE ( cmd | COMMA )* RBRACE WHILE LQUOTE cond_expr RQUOTE   # cmd_do_while
    | WHILE LQUOTE cond_expr RQUOTE LBRACE ( cmd | COMMA )* RBRACE      # cmd_while
    | FOR LQUOTE for_decl RQUOTE LBRACE ( cmd | COMMA )* RBRACE         # cmd_for
    | LBRACE ( cmd | COMMA )* RBRACE                                    # cmd_block
    | simple_file ( AT simple_ch )?                                     # cmd_simple_play
    | ( cmd_func_call | cmd_switch )                                    # cmd_func
    ;

cmd_switch : SWITCH LQUOTE switch_cond RQUOTE EQU switch_path_list ;

cmd_func_call : ID ( LQUOTE ( cmd_arg ( COMMA cmd_arg )* )? RQUOTE )? ;

switch_cond
    : id_port port_mask_array                   # switch_cond_id_port_mask
    | id_port                                   # switch_cond_id
    | cmd_func_call                             # switch_cond_func_call
    ;

switch_path_list : LBRACKET ID ( COMMA ID )* RBRACKET ;

for_decl : ID IN LBRACKET for_id_num FROM_TO for_id_num RBRACKET ( STEP for_step_id_num )? ;

for_id_num : ID | NUMBER ;

for_step_id_num : ID | signed_number ;

simple_ch : CH | NUMBER ;

simple_file : SIMPLE_FILENAME | ALIAS ;

cmd_arg : cmd_arg_register | cmd_arg_token | cmd_arg_pin_mask | signed_number ;

cmd_arg_register : ID ( COLON ID )* INC? ;

cmd_arg_pin_mask : AT NUMBER ;

cmd_arg_token
    : TIME_S | TIME_MS | TIME_US | TIME_SEC | CH | HZ | KHZ | MHZ | PERCENT | FLOAT
    | SIMPLE_FILENAME | PORT | PIN | ALIAS | ALIASSUB | PATH_NOTE | ID_BIT | STRING
    ;

cond_expr
    : var_lhs compare_op var_rhs                # cmd_cond_expr_cmp
    | cmd_func_call compare_op var_rhs          # cmd_cond_expr_func_cmp
    | cmd_func_call                             # cmd_cond_expr_func
    | NOT cmd_func_call                         # cmd_cond_expr_func_not
    | id_port port_mask_array                   # cmd_cond_expr_port
    | NOT id_port port_mask_array               # cmd_cond_expr_port_not
    ;

cond_target
    : ID                                        # cond_target_name
    | LBRACE ( cmd | COMMA )* RBRACE            # cond_target_cmds
    ;

compare_op : EQU | NOT_EQU | GREATER | GREATER_EQUAL | LESS | LESS_EQUAL ;

var_op_assign : EQU | ADDEQU | SUBEQU ;

unary_op : INC | DEC ;

var_lhs : ID | PIN | PORT | ID_BIT | id_pair_expr | pin_array ;

var_rhs
    : ID LBRACKET id_num RBRACKET LBRACKET id_num RBRACKET   # var_rhs_table
    | ID                                        # var_rhs_id
    | PIN                                       # var_rhs_pin
    | PORT                                      # var_rhs_port
    | CH                                        # var_rhs_ch
    | id_pair_expr                              # var_rhs_id_pair
    | ID_BIT                                    # var_rhs_idbit
    | SUB? NUMBER                               # var_rhs_number
    | FLOAT                                     # var_rhs_float
    | cmd_func_call                             # var_rhs_func
    | port_mask_array                           # var_rhs_port_mask
    | NOT var_rhs                               # var_rhs_unary
    | KHZ                                       # var_rhs_khz
    ;

var_op_binary_expr : var_rhs var_op_binary_operator var_rhs ;

var_op_binary_operator : ADD | SUB | STAR | SLASH | MODULO | AND | OR | XOR | LSHIFT | RSHIFT ;

id_pair_expr : ( LBRACKET | LQUOTE ) id_port ( COMMA? id_port )+ ( RBRACKET | RQUOTE ) ;

port_mask_array : LBRACKET ( id_num | COMMA )* RBRACKET ;

pin_array : LBRACKET id_pin ( COMMA id_pin )* RBRACKET ;

file_stmt : ID ;

file_option_stmt : ID ( EQU ID )? ;

signed_number : SUB? NUMBER ;

id_num : ID | NUMBER ;

id_port : ID | PORT ;

id_pin : ID | PIN ;
