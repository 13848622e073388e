/*
 * Grammar of the Q-Code script (.qc) for the Gardens Point Parser Generator.
 * Rule numbers: GPPG numbers the augmented start rule 1 and the rules below from 2 in source
 * order; the comment before each rule gives its number, which is the case of DoAction in
 * QCodeParser.cs. The tables in QCodeParser.Tables.cs are generated from this file (see there).
 * Token numbers follow the Tokens enum: '}' is the highest character literal, so error = 127.
 */
%namespace Quaneno.QCode.Parser
%using Quaneno.CodeDom;
%using Quaneno.CodeDom.QCode;
%partial
%parsertype QCodeParser
%visibility public
%tokentype Tokens

%union {
    public string sval;
    public int dval;
    public float fval;
    public Quaneno.CodeDom.Number number;
    public Quaneno.CodeDom.QCode.CodeSection section;
    public Quaneno.CodeDom.CodeStatement statement;
    public Quaneno.CodeDom.CodeExpression expression;
    public Quaneno.CodeDom.QCode.CodeSectionCollection sections;
    public Quaneno.CodeDom.CodeStatementCollection statements;
    public Quaneno.CodeDom.CodeExpressionCollection expressions;
}


%token CloseCurlyBrace CloseParenthesis OpenCurlyBrace OpenParenthesis Eol GreaterThan
%token GreaterThanOrEqual LessThan LessThanOrEqual NotEqual Label LineComment
%token Identifier Range Register RegisterBit Decrement Increment
%token ShiftLeft ShiftRight Number ActionFileSectionName ActionMarkSectionName ActionSectionName
%token ASMSectionName Background1SectionName Background2SectionName Background3SectionName CCodeSectionName CoreSectionName
%token EnvelopeFileSectionName MemorySectionName I2CSectionName InputStateSectionName InstrumentSectionName InterruptSectionName
%token IOSectionName IOExpanderSectionName IOPinSectionName IRReceiveSectionName LEDStringSectionName LEDStripSectionName
%token MacroSectionName MelodyDatabaseSectionName MelodyMarkSectionName MusicFileSectionName NoteOnSectionName OptionSectionName
%token OutputStateSectionName PathSectionName PWMIOSectionName PWMMarkSectionName QfidSectionName QioCustomSectionName
%token QIOSectionName RecordSectionName SentenceSectionName Spi_FlashSectionName SPISectionName SubroutineSectionName
%token StorageVariableSectionName SymbolSectionName TableSectionName TouchKeyFileSectionName VariableExternSectionName VariableSectionName
%token VoiceFileSectionName VrSectionName VrFile WaveMarkSectionName C_RAW_TEXT FileName
%token FileNameArgs InputStatePath InputStatePathFalling InputStatePathRising InvalidPathName IODirect
%token IOInputMode IOInputPullHighR IOMatrix IOModeValue IOOutputMode IOPinOptionName
%token IOPinOptionValue IOUseGND OutputStateValue Path_Command_Khz Path_Command_Switch Path_Command_TableH
%token Path_Command_TableL Path_Command_TableM QfidLabel QfidStatePathFalling QfidStatePathRising QfidVariableName
%token QfidVariableValue VariableName VariableValue ID SWITCH C_CODE
%token COMMENT START_COMMENT LABEL PATH_LABEL TABLE_LABEL STAMENT_LABEL
%token SENTENCE_BANK_LABEL VARIABLE_NAME VARIABLE_TOKEN QUOTED_STRING ALPHA_ONLY TIME_STRING
%token INCLUDE_PATH INPUT_PIN INPUT_PIN_MODE OUTPUT_PIN_MODE MATRIX_NAME STORAGE_VARIABLE
%token QFID_SECTION_OPTION_NAME QFID_SECTION_OPTION_VALUE INVALID_SYMBOL BREAK_LINE C_BRACE_LEFT C_BRACE_RIGHT
%token OP_ADD OP_SUB GE_OP LE_OP

%left '|'
%left '&'
%left '^'
%left '+' '-'
%left '*' '/'
%left ShiftLeft ShiftRight

%start qcode

%%

/* 2 */
qcode
    : sections
    ;

/* 3 */
sections
    : error
    ;

/* 4 */
sections
    : sections error
    ;

/* 5 */
sections
    : sections section
        {
        {
        ((CodeObjectCollectrion<CodeSection>) cu.Sections).Add(ValueStack[ValueStack.Depth-1].section);
        }
        }
    ;

/* 6 */
sections
    : section
        {
        {
        ((CodeObjectCollectrion<CodeSection>) cu.Sections).Add(ValueStack[ValueStack.Depth-1].section);
        }
        }
    ;

/* 7 */
section
    : ioexpander_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 8 */
section
    : iopin_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 9 */
section
    : io_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 10 */
section
    : variable_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 11 */
section
    : variable_extern_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 12 */
section
    : storage_variable_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 13 */
section
    : symbol_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 14 */
section
    : option_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 15 */
section
    : voice_file_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 16 */
section
    : note_on_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 17 */
section
    : qio_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 18 */
section
    : qio_custom_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 19 */
section
    : table_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 20 */
section
    : path_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 21 */
section
    : background1_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 22 */
section
    : background2_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 23 */
section
    : background3_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 24 */
section
    : subroutine_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 25 */
section
    : interrupt_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 26 */
section
    : macro_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 27 */
section
    : sentence_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 28 */
section
    : i2c_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 29 */
section
    : spi_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 30 */
section
    : record_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 31 */
section
    : pwmio_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 32 */
section
    : vr_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 33 */
section
    : action_mark_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 34 */
section
    : wave_mark_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 35 */
section
    : pwm_mark_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 36 */
section
    : action_file_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 37 */
section
    : action_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 38 */
section
    : envelope_file_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 39 */
section
    : instrument_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 40 */
section
    : music_file_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 41 */
section
    : melody_database_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 42 */
section
    : touch_key_file_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 43 */
section
    : led_strip_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 44 */
section
    : memory_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 45 */
section
    : spi_flash_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 46 */
section
    : qfid_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 47 */
section
    : input_state_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 48 */
section
    : output_state_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 49 */
section
    : led_string_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 50 */
section
    : melody_mark_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 51 */
section
    : core_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 52 */
section
    : asm_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 53 */
section
    : ir_receive_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 54 */
section
    : ccode_section
        {
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        }
    ;

/* 55 */
ioexpander_section
    : IOExpanderSectionName ioexpander_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 56 */
ioexpander_section
    : IOExpanderSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 57 */
ioexpander_stmts
    : ioexpander_stmts ioexpander_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 58 */
ioexpander_stmts
    : ioexpander_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 59 */
ioexpander_stmt
    : iopin_assign_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 60 */
ioexpander_stmt
    : matrix_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 61 */
iopin_section
    : IOPinSectionName iopin_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 62 */
iopin_section
    : IOPinSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 63 */
iopin_stmts
    : iopin_stmts iopin_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 64 */
iopin_stmts
    : iopin_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 65 */
iopin_stmt
    : iopin_assign_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 66 */
iopin_stmt
    : matrix_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 67 */
iopin_stmt
    : io_mode_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 68 */
iopin_stmt
    : use_gnd_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 69 */
use_gnd_stmt
    : INPUT_PIN
        {
        CurrentSemanticValue.statement = CreateExpressionStatement(CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 70 */
iopin_stmt
    : var_error_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 71 */
iopin_assign_stmt
    : VARIABLE_NAME '=' simple_value
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        }
    ;

/* 72 */
iopin_assign_stmt
    : VARIABLE_NAME '=' error
        {
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        }
    ;

/* 73 */
iopin_assign_stmt
    : VARIABLE_NAME error
        {
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        }
    ;

/* 74 */
matrix_value
    : Number '*' Number
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreatePrimitiveExpression(ValueStack[ValueStack.Depth-3].number.Value, ValueStack[ValueStack.Depth-3].number.Literal, LocationStack[LocationStack.Depth - 3]), CodeBinaryOperatorType.Multiply, CreatePrimitiveExpression( ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth - 1] ), CurrentLocationSpan );
        }
    ;

/* 75 */
matrix_value
    : Number '*' error
        {
        this.Error( ParserErrorCodes.ERROR_INVALID_MATRIX_VALUE, LocationStack[LocationStack.Depth - 1] );
        }
    ;

/* 76 */
matrix_value
    : Number error
        {
        this.Error( ParserErrorCodes.ERROR_TIMES_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        }
    ;

/* 77 */
matrix_stmt
    : MATRIX_NAME '=' matrix_value
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 78 */
matrix_stmt
    : MATRIX_NAME '=' error
        {
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        }
    ;

/* 79 */
matrix_stmt
    : MATRIX_NAME error
        {
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        }
    ;

/* 80 */
io_mode_stmt
    : io_mode_name '=' io_mode_array
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 81 */
io_mode_stmt
    : io_mode_name '=' error
        {
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        }
    ;

/* 82 */
io_mode_stmt
    : io_mode_name error
        {
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        }
    ;

/* 83 */
io_mode_array
    : '[' io_mode_list ']'
        {
        {
        CurrentSemanticValue.expression = new CodeIOModeArrayInitializersExpression(ValueStack[ValueStack.Depth-2].expressions);
        CurrentSemanticValue.expression.StartLocation = new CodeLocation(LocationStack[LocationStack.Depth-3].StartLine, LocationStack[LocationStack.Depth - 3].StartColumn);
        CurrentSemanticValue.expression.EndLocation= new CodeLocation(LocationStack[LocationStack.Depth- 1].EndLine, LocationStack[LocationStack.Depth - 1].EndColumn);
        }
        }
    ;

/* 84 */
io_mode_array
    : '[' ']'
        {
        CurrentSemanticValue.expression = CreateExpression(new CodeIOModeArrayInitializersExpression(), CurrentLocationSpan);
        }
    ;

/* 85 */
io_mode_list
    : io_mode_list ','
    ;

/* 86 */
io_mode_list
    : io_mode_list io_mode_sub
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-2].expressions, ValueStack[ValueStack.Depth-1].expression );
        }
    ;

/* 87 */
io_mode_list
    : io_mode_sub
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( null, ValueStack[ValueStack.Depth-1].expression );
        }
    ;

/* 88 */
io_mode_sub
    : simple_value
        {
        {
        CodeIOModeSubExpression expr = new CodeIOModeSubExpression( new CodeExpression[] { ValueStack[ValueStack.Depth - 1].expression } );
        CurrentSemanticValue.expression = CreateExpression( expr, CurrentLocationSpan );
        }
        }
    ;

/* 89 */
io_mode_sub
    : io_mode_sub ':' simple_value
        {
        {
        ((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth - 3].expression as CodeIOModeSubExpression).Initializers).Add( ValueStack[ValueStack.Depth - 1].expression );
        CodeExpression expr = CreateExpression(ValueStack[ValueStack.Depth - 3].expression,  CurrentLocationSpan);
        CurrentSemanticValue.expression = expr;
        }
        }
    ;

/* 90 */
io_mode_sub
    : io_mode_sub ':' error
        {
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, LocationStack[LocationStack.Depth-2].EndLine, LocationStack[LocationStack.Depth-2].EndColumn );
        }
    ;

/* 91 */
io_section
    : IOSectionName io_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 92 */
io_section
    : IOSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 93 */
io_stmts
    : io_stmts io_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 94 */
io_stmts
    : io_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 95 */
io_stmt
    : VARIABLE_NAME '=' pin_list
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateExpression(new CodeIoPinArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 96 */
io_stmt
    : VARIABLE_NAME '=' start_expr
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        }
    ;

/* 97 */
io_stmt
    : VARIABLE_NAME '=' ID
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 98 */
io_stmt
    : VARIABLE_NAME '=' QUOTED_STRING
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 99 */
io_stmt
    : VARIABLE_NAME '=' setting_list
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateExpression(new CodeIoPinSettingArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 100 */
io_stmt
    : INPUT_PIN '=' setting_list
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateExpression(new CodeIoPinSettingArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 101 */
io_stmt
    : VARIABLE_NAME '=' Number
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreatePrimitiveExpression(ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan);
        }
    ;

/* 102 */
io_stmt
    : error
        {
        this.Error( ParserErrorCodes.ERROR_INVALID_EXPRESSION, CurrentLocationSpan );
        }
    ;

/* 103 */
start_expr
    : pin_list '|' pin_list
        {
        {
        CurrentSemanticValue.expression = CreateExpression( new CodeStartArrayInitializerExpression(
        CreateExpression(new CodeIoPinArrayInitializerExpression(ValueStack[ValueStack.Depth-3].expressions), LocationStack[LocationStack.Depth - 3] ),
        CreateExpression( new CodeIoPinArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth - 1] )), CurrentLocationSpan );
        }
        }
    ;

/* 104 */
pin_list
    : '[' pins ']'
        {
        CurrentSemanticValue.expressions = ValueStack[ValueStack.Depth-2].expressions;
        }
    ;

/* 105 */
pin_list
    : '[' ']'
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, null);
        }
    ;

/* 106 */
pins
    : pins ',' pin
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-3].expressions, ValueStack[ValueStack.Depth-1].expression );
        }
    ;

/* 107 */
pins
    : pin
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, ValueStack[ValueStack.Depth-1].expression );
        }
    ;

/* 108 */
pin
    : ID
        {
        CurrentSemanticValue.expression = CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 109 */
pin
    : QUOTED_STRING
        {
        CurrentSemanticValue.expression = CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 110 */
setting_list
    : '[' settings ']'
        {
        CurrentSemanticValue.expressions = ValueStack[ValueStack.Depth-2].expressions;
        }
    ;

/* 111 */
setting_list
    : '[' error ']'
        {
        {
        this.Error( ParserErrorCodes.ERROR_INVALID_EXPRESSION, CurrentLocationSpan );
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, null);
        }
        }
    ;

/* 112 */
settings
    : settings ',' setting
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-3].expressions, ValueStack[ValueStack.Depth-1].expression );
        }
    ;

/* 113 */
settings
    : setting
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, ValueStack[ValueStack.Depth-1].expression );
        }
    ;

/* 114 */
setting
    : ID ':' ID
        {
        CurrentSemanticValue.expression = CreateExpression(new CodeIoSettingSubExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1])), CurrentLocationSpan);
        }
    ;

/* 115 */
setting
    : ID ':' QUOTED_STRING
        {
        CurrentSemanticValue.expression = CreateExpression(new CodeIoSettingSubExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1])), CurrentLocationSpan);
        }
    ;

/* 116 */
setting
    : ID ':' Number
        {
        CurrentSemanticValue.expression = CreateExpression(new CodeIoSettingSubExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CreatePrimitiveExpression(ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth-1])), CurrentLocationSpan);
        }
    ;

/* 117 */
setting
    : ID ':' ALPHA_ONLY
        {
        CurrentSemanticValue.expression = CreateExpression(new CodeIoSettingSubExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1])), CurrentLocationSpan);
        }
    ;

/* 118 */
variable_section
    : VariableSectionName var_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 119 */
variable_section
    : VariableSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 120 */
variable_extern_section
    : VariableExternSectionName var_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 121 */
variable_extern_section
    : VariableExternSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 122 */
var_stmts
    : var_stmts var_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 123 */
var_stmts
    : var_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 124 */
var_stmt
    : VARIABLE_NAME '=' ID
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 125 */
var_stmt
    : error
        {
        this.Error( ParserErrorCodes.ERROR_INVALID_EXPRESSION, CurrentLocationSpan );
        }
    ;

/* 126 */
storage_variable_section
    : StorageVariableSectionName storage_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 127 */
storage_variable_section
    : StorageVariableSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 128 */
storage_stmts
    : storage_stmts storage_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 129 */
storage_stmts
    : storage_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 130 */
storage_stmt
    : STORAGE_VARIABLE '=' ID
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 131 */
storage_stmt
    : error
        {
        this.Error( ParserErrorCodes.ERROR_INVALID_EXPRESSION, CurrentLocationSpan );
        }
    ;

/* 132 */
symbol_section
    : SymbolSectionName symbol_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 133 */
symbol_section
    : SymbolSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 134 */
symbol_stmts
    : symbol_stmts symbol_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 135 */
symbol_stmts
    : symbol_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 136 */
symbol_stmt
    : VARIABLE_NAME '=' ID
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 137 */
symbol_stmt
    : error
        {
        this.Error( ParserErrorCodes.ERROR_INVALID_EXPRESSION, CurrentLocationSpan );
        }
    ;

/* 138 */
option_section
    : OptionSectionName option_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 139 */
option_section
    : OptionSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 140 */
option_stmts
    : option_stmts option_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 141 */
option_stmts
    : option_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 142 */
option_stmt
    : VARIABLE_NAME '=' ID
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 143 */
option_stmt
    : VARIABLE_NAME '=' Number
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreatePrimitiveExpression(ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan);
        }
    ;

/* 144 */
option_stmt
    : VARIABLE_NAME '=' setting_list
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateExpression(new CodeIoPinSettingArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 145 */
voice_file_section
    : VoiceFileSectionName voice_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 146 */
voice_file_section
    : VoiceFileSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 147 */
voice_stmts
    : voice_stmts voice_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 148 */
voice_stmts
    : voice_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 149 */
voice_stmt
    : VARIABLE_NAME '=' file_expr
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        }
    ;

/* 150 */
voice_stmt
    : VARIABLE_NAME '=' error
        {
        this.Error( ParserErrorCodes.ERROR_FILE_PATH_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        }
    ;

/* 151 */
voice_stmt
    : VARIABLE_NAME error
        {
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        }
    ;

/* 152 */
voice_stmt
    : file_line
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 153 */
file_expr
    : QUOTED_STRING file_args
        {
        CurrentSemanticValue.expression = CreateFileNameExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-2].sval, LocationStack[LocationStack.Depth-2] ), ValueStack[ValueStack.Depth-1].expressions, CurrentLocationSpan );
        }
    ;

/* 154 */
file_expr
    : QUOTED_STRING
        {
        CurrentSemanticValue.expression = CreateFileNameExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), LocationStack[LocationStack.Depth-1] );
        }
    ;

/* 155 */
file_args
    : file_args ALPHA_ONLY
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-2].expressions, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ) );
        }
    ;

/* 156 */
file_args
    : ALPHA_ONLY
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( null, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ) );
        }
    ;

/* 157 */
note_on_section
    : NoteOnSectionName note_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 158 */
note_on_section
    : NoteOnSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 159 */
note_stmts
    : note_stmts note_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 160 */
note_stmts
    : note_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 161 */
note_stmt
    : VARIABLE_NAME '=' ID
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 162 */
note_stmt
    : VARIABLE_NAME '=' QUOTED_STRING
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 163 */
state_stmt
    : LABEL path_items
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements ), CurrentLocationSpan );
        }
    ;

/* 164 */
state_stmt
    : LABEL
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        }
    ;

/* 165 */
note_stmt
    : state_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 166 */
qio_section
    : QIOSectionName qio_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 167 */
qio_section
    : QIOSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 168 */
qio_stmts
    : qio_stmts qio_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 169 */
qio_stmts
    : qio_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 170 */
qio_stmt
    : LABEL io_state_expr
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        }
    ;

/* 171 */
qio_stmt
    : LABEL
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        }
    ;

/* 172 */
qio_stmt
    : var_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 173 */
io_state_expr
    : io_state_expr io_state_sub
        {
        {
        ((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-2].expression as CodeIOStateExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
        CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan);
        }
        }
    ;

/* 174 */
io_state_expr
    : io_state_sub
        {
        {
        CodeIOStateExpression expr = new CodeIOStateExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 175 */
io_state_sub
    : ID
        {
        {
        CodeExpression value = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { value });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 176 */
io_state_sub
    : '/' ID
        {
        {
        CodeExpression value = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { new CodeSnippetExpression(string.Empty), value });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 177 */
io_state_sub
    : ID ALPHA_ONLY
        {
        {
        CodeExpression first = CreateSnippetExpression( ValueStack[ValueStack.Depth-2].sval, LocationStack[LocationStack.Depth-2] );
        CodeExpression second = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { first, second });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 178 */
qio_custom_section
    : QioCustomSectionName qio_custom_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 179 */
qio_custom_section
    : QioCustomSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 180 */
qio_custom_stmts
    : qio_custom_stmts qio_custom_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 181 */
qio_custom_stmts
    : qio_custom_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 182 */
qio_custom_stmt
    : LABEL custom_state_expr
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        }
    ;

/* 183 */
qio_custom_stmt
    : LABEL
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        }
    ;

/* 184 */
qio_custom_stmt
    : var_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 185 */
custom_state_expr
    : custom_state_expr custom_state_sub
        {
        {
        ((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-2].expression as CodeIOStateExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
        CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan);
        }
        }
    ;

/* 186 */
custom_state_expr
    : custom_state_sub
        {
        {
        CodeIOStateExpression expr = new CodeIOStateExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 187 */
custom_state_sub
    : io_state_sub
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 188 */
custom_state_sub
    : matrix_value
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 189 */
table_section
    : TableSectionName table_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 190 */
table_section
    : TableSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 191 */
table_stmts
    : table_stmts table_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 192 */
table_stmts
    : table_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 193 */
table_stmt
    : TABLE_LABEL table_body
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeTableStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        }
    ;

/* 194 */
table_stmt
    : TABLE_LABEL error
        {
        this.Error( ParserErrorCodes.ERROR_OPEN_CURLY_BRACE_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        }
    ;

/* 195 */
table_body
    : '{' table_rows '}'
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-2].expression;
        }
    ;

/* 196 */
table_body
    : '{' table_rows error
        {
        this.Error( ParserErrorCodes.ERROR_CLOSE_CURLY_BRACE_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        }
    ;

/* 197 */
table_body
    : '{' '}'
        {
        this.Error( ParserErrorCodes.ERROR_TABLE_EMPTY, CurrentLocationSpan );
        }
    ;

/* 198 */
table_body
    : '{' error
        {
        this.Error( ParserErrorCodes.ERROR_TABLE_VALUE_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        }
    ;

/* 199 */
table_rows
    : table_rows ',' table_row
        {
        if ( ValueStack[ValueStack.Depth-1].expression != null )
        {
        ((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-3].expression as CodeTableArrayInitializersExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
        CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-3].expression, CurrentLocationSpan);
        }
        }
    ;

/* 200 */
table_rows
    : table_row
        {
        if ( ValueStack[ValueStack.Depth-1].expression != null )
        {
        CodeTableArrayInitializersExpression expr = new CodeTableArrayInitializersExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 201 */
table_row
    : '{' table_values '}'
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-2].expression;
        }
    ;

/* 202 */
table_row
    : '{' error
        {
        this.Error( ParserErrorCodes.ERROR_TABLE_VALUE_EXPECTED, LocationStack[LocationStack.Depth-2].EndLine, LocationStack[LocationStack.Depth-2].EndColumn );
        }
    ;

/* 203 */
table_row
    : error
        {
        this.Error( ParserErrorCodes.ERROR_TABLE_VALUE_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        }
    ;

/* 204 */
table_values
    : table_values ',' error
        {
        {
        this.Error( ParserErrorCodes.ERROR_TABLE_VALUE_EXPECTED, LocationStack[LocationStack.Depth-3].EndLine, LocationStack[LocationStack.Depth-3].EndColumn );
        CurrentSemanticValue.expression = CreateExpression(new CodeArrayInitializerExpression(), CurrentLocationSpan);
        }
        }
    ;

/* 205 */
table_values
    : table_values ',' table_value
        {
        if ( ValueStack[ValueStack.Depth-1].expression != null )
        {
        ((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-3].expression as CodeArrayInitializerExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
        CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-3].expression, CurrentLocationSpan);
        }
        }
    ;

/* 206 */
table_values
    : table_value
        {
        if ( ValueStack[ValueStack.Depth-1].expression != null )
        {
        CodeArrayInitializerExpression expr = new CodeArrayInitializerExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 207 */
table_value
    : simple_value
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 208 */
table_value
    : file_expr
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 209 */
path_section
    : PathSectionName path_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 210 */
path_section
    : PathSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        }
    ;

/* 211 */
path_stmts
    : path_stmts path_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 212 */
path_stmts
    : path_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 213 */
path_stmt
    : LABEL path_items
        {
        CurrentSemanticValue.statement = CreateStatement( new CodePathStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements ), CurrentLocationSpan );
        }
    ;

/* 214 */
path_stmt
    : LABEL
        {
        CurrentSemanticValue.statement = CreateStatement( new CodePathStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        }
    ;

/* 215 */
path_stmt
    : comment_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 216 */
path_stmt
    : error
        {
        this.Error( ParserErrorCodes.ERROR_PATH_LABEL, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        }
    ;

/* 217 */
path_items
    : path_items ',' path_item
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-3].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 218 */
path_items
    : path_item
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 219 */
path_item
    : cond_jump_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 220 */
path_item
    : method_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 221 */
path_item
    : '[' expr ',' expr ']' '=' expr
        {
        {
        CodeStatement statement = new CodeArrayAssignStatement( new CodeExpression[] { ValueStack[ValueStack.Depth-6].expression, ValueStack[ValueStack.Depth-4].expression }, ValueStack[ValueStack.Depth-1].expression );
        CurrentSemanticValue.statement = CreateStatement( statement, CurrentLocationSpan );
        }
        }
    ;

/* 222 */
path_item
    : assign_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 223 */
path_item
    : expr
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        }
    ;

/* 224 */
path_item
    : op_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 225 */
path_item
    : method_stmt '&' primary
    ;

/* 226 */
op_stmt
    : '!' expr
        {
        CurrentSemanticValue.statement = CreateExpressionStatement( CreateUnaryOperatorExpression( ValueStack[ValueStack.Depth-1].expression, UnaryOperatorType.BooleanNot, CurrentLocationSpan ), CurrentLocationSpan );
        }
    ;

/* 227 */
op_stmt
    : '!' ID
        {
        CurrentSemanticValue.statement = CreateExpressionStatement( CreateUnaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), UnaryOperatorType.BooleanNot, CurrentLocationSpan ), CurrentLocationSpan );
        }
    ;

/* 228 */
op_stmt
    : expr OP_ADD
        {
        CurrentSemanticValue.statement = CreateExpressionStatement( CreateUnaryOperatorExpression( ValueStack[ValueStack.Depth-2].expression, UnaryOperatorType.PostIncrement, CurrentLocationSpan ), CurrentLocationSpan );
        }
    ;

/* 229 */
op_stmt
    : expr OP_SUB
        {
        CurrentSemanticValue.statement = CreateExpressionStatement( CreateUnaryOperatorExpression( ValueStack[ValueStack.Depth-2].expression, UnaryOperatorType.PostDecrement, CurrentLocationSpan ), CurrentLocationSpan );
        }
    ;

/* 230 */
assign_stmt
    : ID '=' expr
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        }
    ;

/* 231 */
assign_stmt
    : VARIABLE_NAME '=' expr
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        }
    ;

/* 232 */
op_stmt
    : expr OP_ADD expr
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Add, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan ) ), CurrentLocationSpan );
        }
    ;

/* 233 */
op_stmt
    : expr OP_SUB expr
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Subtract, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan ) ), CurrentLocationSpan );
        }
    ;

/* 234 */
expr
    : primary
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 235 */
expr
    : expr '+' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Add, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 236 */
expr
    : expr '-' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Subtract, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 237 */
expr
    : expr '|' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.BooleanOr, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 238 */
expr
    : expr '&' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.BooleanAnd, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 239 */
expr
    : expr '/' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Divide, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 240 */
expr
    : expr ShiftRight expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.ShiftRight, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 241 */
expr
    : expr ShiftLeft expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.ShiftLeft, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 242 */
primary
    : '[' path_io_state ']'
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-2].expression;
        }
    ;

/* 243 */
primary
    : primary '[' expr ']' '[' expr ']'
        {
        CurrentSemanticValue.expression = CreateTableExpression( ValueStack[ValueStack.Depth-7].expression, ValueStack[ValueStack.Depth-5].expression, ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan );
        }
    ;

/* 244 */
path_io_state
    : path_io_state io_state_sub
        {
        {
        ((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-2].expression as CodePathIOStateExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
        CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan);
        }
        }
    ;

/* 245 */
path_io_state
    : io_state_sub
        {
        {
        CodePathIOStateExpression expr = new CodePathIOStateExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 246 */
expr
    : expr '*' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Multiply, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 247 */
expr
    : expr '^' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Equality, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 248 */
arg
    : expr
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 249 */
method_stmt
    : ID '(' args ')'
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( new CodeMethodInvokeExpression( ValueStack[ValueStack.Depth-4].sval, ValueStack[ValueStack.Depth-2].expressions ) ), CurrentLocationSpan );
        }
    ;

/* 250 */
args
    : arg ',' args
        {
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( null, ValueStack[ValueStack.Depth-3].expression );
        ((CodeObjectCollectrion<CodeExpression>)CurrentSemanticValue.expressions).AddRange( ValueStack[ValueStack.Depth-1].expressions );
        }
        }
    ;

/* 251 */
args
    : named_args
        {
        CurrentSemanticValue.expressions = ValueStack[ValueStack.Depth-1].expressions;
        }
    ;

/* 252 */
args
    : arg
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, ValueStack[ValueStack.Depth-1].expression);
        }
    ;

/* 253 */
arg_list
    : arg_list ',' arg
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-3].expressions, ValueStack[ValueStack.Depth-1].expression);
        }
    ;

/* 254 */
arg_list
    : arg
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, ValueStack[ValueStack.Depth-1].expression);
        }
    ;

/* 255 */
named_args
    : QUOTED_STRING arg
        {
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, CreateSnippetExpression( ValueStack[ValueStack.Depth-2].sval, LocationStack[LocationStack.Depth-2]) );
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( CurrentSemanticValue.expressions, ValueStack[ValueStack.Depth-1].expression);
        }
        }
    ;

/* 256 */
named_args
    : ALPHA_ONLY arg_list
        {
        {
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, CreateSnippetExpression( ValueStack[ValueStack.Depth-2].sval, LocationStack[LocationStack.Depth-2]) );
        ((CodeObjectCollectrion<CodeExpression>)CurrentSemanticValue.expressions).AddRange( ValueStack[ValueStack.Depth-1].expressions);
        }
        }
    ;

/* 257 */
arg
    : label_ref
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 258 */
primary
    : simple_value
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 259 */
arg
    : '@' path_io_state
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 260 */
label_ref
    : LABEL expr
        {
        CurrentSemanticValue.expression = CreateSnippetExpression(ValueStack[ValueStack.Depth-2].sval + ":" + ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        }
    ;

/* 261 */
label_ref
    : LABEL ID
        {
        CurrentSemanticValue.expression = CreateSnippetExpression(ValueStack[ValueStack.Depth-2].sval + ":" + ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 262 */
cond_jump_stmt
    : cond '?' target
        {
        CurrentSemanticValue.statement = CreateConditionJumpStatement(ValueStack[ValueStack.Depth-3].expression, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 263 */
cond_jump_stmt
    : cond '?' target ':' target
        {
        CurrentSemanticValue.statement = CreateConditionJumpStatement(ValueStack[ValueStack.Depth-5].expression, ValueStack[ValueStack.Depth-3].expression, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 264 */
cond_jump_stmt
    : SWITCH '(' expr ')' '?' match_array
        {
        {
        if ( System.Text.RegularExpressions.Regex.IsMatch(ValueStack[ValueStack.Depth-6].sval, "switch", System.Text.RegularExpressions.RegexOptions.IgnoreCase ) )
        CurrentSemanticValue.statement = CreateStatement( new CodeSwitchJumpStatement( ValueStack[ValueStack.Depth-4].expression, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        }
        }
    ;

/* 265 */
target
    : expr
        {
        CurrentSemanticValue.expression = CreatePathConditionTarget( ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 266 */
target
    : '{' path_items '}'
        {
        CurrentSemanticValue.expression = CreatePathConditionTarget( ValueStack[ValueStack.Depth-2].statements, CurrentLocationSpan );
        }
    ;

/* 267 */
match_array
    : '[' match_list ']'
        {
        CurrentSemanticValue.expression = CreateExpression( new CodeSwitchJumpMatchArrayExpression( ValueStack[ValueStack.Depth-2].expressions ), CurrentLocationSpan );
        }
    ;

/* 268 */
match_list
    : match_list ',' target
        {
        {
        ((CodeObjectCollectrion<CodeExpression>) ValueStack[ValueStack.Depth-3].expressions).Add(ValueStack[ValueStack.Depth - 1].expression);
        CurrentSemanticValue.expressions = ValueStack[ValueStack.Depth-3].expressions;
        }
        }
    ;

/* 269 */
match_list
    : target
        {
        {
        CurrentSemanticValue.expressions = new CodeExpressionCollection();
        ((CodeObjectCollectrion<CodeExpression>) CurrentSemanticValue.expressions).Add(ValueStack[ValueStack.Depth-1].expression);
        }
        }
    ;

/* 270 */
compare
    : ID '=' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.Assign, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 271 */
compare
    : ID '!' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.NotEqual, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 272 */
compare
    : ID GE_OP expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.GreaterThanOrEqual, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 273 */
compare
    : ID LE_OP expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.LessThanOrEqual, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 274 */
compare
    : ID '>' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.GreaterThan, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 275 */
compare
    : ID '<' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.LessThan, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 276 */
cond
    : compare
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 277 */
var_compare
    : VARIABLE_NAME '=' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.Assign, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 278 */
var_compare
    : VARIABLE_NAME '!' expr
        {
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.NotEqual, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 279 */
cond
    : var_compare
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 280 */
cond
    : expr
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 281 */
background1_section
    : Background1SectionName generic_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 282 */
background1_section
    : Background1SectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        }
    ;

/* 283 */
background2_section
    : Background2SectionName generic_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 284 */
background2_section
    : Background2SectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        }
    ;

/* 285 */
background3_section
    : Background3SectionName generic_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 286 */
background3_section
    : Background3SectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        }
    ;

/* 287 */
subroutine_section
    : SubroutineSectionName generic_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 288 */
subroutine_section
    : SubroutineSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        }
    ;

/* 289 */
interrupt_section
    : InterruptSectionName generic_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 290 */
interrupt_section
    : InterruptSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        }
    ;

/* 291 */
macro_section
    : MacroSectionName generic_stmts
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        }
    ;

/* 292 */
macro_section
    : MacroSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        }
    ;

/* 293 */
generic_stmts
    : generic_stmts generic_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 294 */
generic_stmts
    : generic_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 295 */
generic_stmt
    : path_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 296 */
generic_stmt
    : assign_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 297 */
sentence_section
    : SentenceSectionName item_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 298 */
sentence_section
    : SentenceSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 299 */
i2c_section
    : I2CSectionName item_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 300 */
i2c_section
    : I2CSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 301 */
spi_section
    : SPISectionName item_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 302 */
spi_section
    : SPISectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 303 */
record_section
    : RecordSectionName item_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 304 */
record_section
    : RecordSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 305 */
pwmio_section
    : PWMIOSectionName item_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 306 */
pwmio_section
    : PWMIOSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 307 */
vr_section
    : VrSectionName item_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 308 */
vr_section
    : VrSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 309 */
item_stmts
    : item_stmts item_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 310 */
item_stmts
    : item_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 311 */
item_stmt
    : LABEL named_items
        {
        CurrentSemanticValue.statement = CreateStatement( new CodePathStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements ), CurrentLocationSpan );
        }
    ;

/* 312 */
item_stmt
    : LABEL
        {
        CurrentSemanticValue.statement = CreateStatement( new CodePathStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        }
    ;

/* 313 */
named_items
    : named_items ',' named_item
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-3].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 314 */
named_items
    : named_item
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 315 */
named_item
    : ID '=' expr
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        }
    ;

/* 316 */
named_item
    : ID '=' error
        {
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        }
    ;

/* 317 */
named_item
    : ID
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-1].sval, null, CurrentLocationSpan);
        }
    ;

/* 318 */
action_mark_section
    : ActionMarkSectionName mark_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 319 */
action_mark_section
    : ActionMarkSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 320 */
wave_mark_section
    : WaveMarkSectionName mark_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 321 */
wave_mark_section
    : WaveMarkSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 322 */
pwm_mark_section
    : PWMMarkSectionName mark_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 323 */
pwm_mark_section
    : PWMMarkSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 324 */
mark_stmts
    : mark_stmts mark_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 325 */
mark_stmts
    : mark_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 326 */
mark_stmt
    : LABEL mark_items
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements ), CurrentLocationSpan );
        }
    ;

/* 327 */
mark_stmt
    : LABEL
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        }
    ;

/* 328 */
mark_stmt
    : assign_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 329 */
mark_items
    : mark_items mark_item
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 330 */
mark_items
    : mark_item
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 331 */
mark_item
    : primary
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        }
    ;

/* 332 */
action_file_section
    : ActionFileSectionName file_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 333 */
action_file_section
    : ActionFileSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 334 */
action_section
    : ActionSectionName file_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 335 */
action_section
    : ActionSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 336 */
envelope_file_section
    : EnvelopeFileSectionName file_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 337 */
envelope_file_section
    : EnvelopeFileSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 338 */
instrument_section
    : InstrumentSectionName file_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 339 */
instrument_section
    : InstrumentSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 340 */
music_file_section
    : MusicFileSectionName file_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 341 */
music_file_section
    : MusicFileSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 342 */
melody_database_section
    : MelodyDatabaseSectionName file_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 343 */
melody_database_section
    : MelodyDatabaseSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 344 */
touch_key_file_section
    : TouchKeyFileSectionName file_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 345 */
touch_key_file_section
    : TouchKeyFileSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 346 */
led_strip_section
    : LEDStripSectionName file_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 347 */
led_strip_section
    : LEDStripSectionName comment_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 348 */
led_strip_section
    : LEDStripSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 349 */
file_stmts
    : file_stmts file_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 350 */
file_stmts
    : file_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 351 */
file_stmt
    : voice_stmt
    ;

/* 352 */
file_line
    : QUOTED_STRING
        {
        CurrentSemanticValue.statement = CreateExpressionStatement(	CreateFileNameExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 353 */
memory_section
    : MemorySectionName memory_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 354 */
memory_section
    : MemorySectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 355 */
spi_flash_section
    : Spi_FlashSectionName memory_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 356 */
spi_flash_section
    : Spi_FlashSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 357 */
memory_stmts
    : memory_stmts memory_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 358 */
memory_stmts
    : memory_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 359 */
memory_stmt
    : voice_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 360 */
memory_stmt
    : comment_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 361 */
memory_stmts
    : memory_stmts error
    ;

/* 362 */
qfid_section
    : QfidSectionName qfid_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 363 */
qfid_section
    : QfidSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 364 */
qfid_stmts
    : qfid_stmts qfid_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 365 */
qfid_stmts
    : qfid_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 366 */
qfid_stmt
    : qfid_option
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 367 */
qfid_stmt
    : state_io_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 368 */
qfid_stmts
    : qfid_stmts error
    ;

/* 369 */
input_state_section
    : InputStateSectionName state_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 370 */
input_state_section
    : InputStateSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 371 */
output_state_section
    : OutputStateSectionName state_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 372 */
output_state_section
    : OutputStateSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 373 */
led_string_section
    : LEDStringSectionName state_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 374 */
led_string_section
    : LEDStringSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 375 */
melody_mark_section
    : MelodyMarkSectionName state_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 376 */
melody_mark_section
    : MelodyMarkSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 377 */
core_section
    : CoreSectionName state_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 378 */
core_section
    : CoreSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 379 */
state_stmts
    : state_stmts state_item
        {
        {
        ((CodeObjectCollectrion<CodeStatement>) ValueStack[ValueStack.Depth-2].statements).Add(ValueStack[ValueStack.Depth-1].statement);
        CurrentSemanticValue.statements = ValueStack[ValueStack.Depth-2].statements;
        }
        }
    ;

/* 380 */
state_stmts
    : state_item
        {
        {
        CurrentSemanticValue.statements = new CodeStatementCollection();
        ((CodeObjectCollectrion<CodeStatement>) CurrentSemanticValue.statements).Add(ValueStack[ValueStack.Depth-1].statement);
        }
        }
    ;

/* 381 */
state_item
    : state_assign
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 382 */
state_item
    : state_io_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 383 */
state_item
    : comment_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 384 */
state_assign
    : VARIABLE_NAME '=' ID
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 385 */
state_assign
    : VARIABLE_NAME '=' error
        {
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        }
    ;

/* 386 */
state_assign
    : VARIABLE_NAME error
        {
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        }
    ;

/* 387 */
state_io_stmt
    : LABEL state_io_expr
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        }
    ;

/* 388 */
state_io_stmt
    : LABEL
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        }
    ;

/* 389 */
state_io_expr
    : state_io_expr state_io_sub
        {
        {
        ((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-2].expression as CodeIOStateExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
        CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan);
        }
        }
    ;

/* 390 */
state_io_expr
    : state_io_sub
        {
        {
        CodeIOStateExpression expr = new CodeIOStateExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 391 */
state_io_sub
    : ID
        {
        {
        CodeExpression value = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { value });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 392 */
state_io_sub
    : '/' ID
        {
        {
        CodeExpression value = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { new CodeSnippetExpression(string.Empty), value });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 393 */
state_io_sub
    : ID '/' ID
        {
        {
        CodeExpression first = CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3] );
        CodeExpression second = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { first, second });
        CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        }
    ;

/* 394 */
qfid_option
    : QFID_SECTION_OPTION_NAME '=' QFID_SECTION_OPTION_VALUE
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 395 */
qfid_option
    : QFID_SECTION_OPTION_NAME '=' error
        {
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        }
    ;

/* 396 */
qfid_option
    : QFID_SECTION_OPTION_NAME error
        {
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        }
    ;

/* 397 */
comment_stmts
    : comment_stmts comment_stmt
        {
        {
        ((CodeObjectCollectrion<CodeStatement>) ValueStack[ValueStack.Depth-2].statements).Add(ValueStack[ValueStack.Depth-1].statement);
        CurrentSemanticValue.statements = ValueStack[ValueStack.Depth-2].statements;
        }
        }
    ;

/* 398 */
comment_stmts
    : comment_stmt
        {
        {
        CurrentSemanticValue.statements = new CodeStatementCollection();
        ((CodeObjectCollectrion<CodeStatement>) CurrentSemanticValue.statements).Add(ValueStack[ValueStack.Depth-1].statement);
        }
        }
    ;

/* 399 */
comment_stmt
    : COMMENT
        {
        CurrentSemanticValue.statement = CreateCommentStatement( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        }
    ;

/* 400 */
simple_value
    : ID
        {
        CurrentSemanticValue.expression = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        }
    ;

/* 401 */
simple_value
    : '-' simple_value
        {
        CurrentSemanticValue.expression = CreateNegativeExpression( ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        }
    ;

/* 402 */
simple_value
    : '+' simple_value
        {
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        }
    ;

/* 403 */
simple_value
    : Number
        {
        CurrentSemanticValue.expression = CreatePrimitiveExpression( ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth-1] );
        }
    ;

/* 404 */
io_mode_name
    : INPUT_PIN_MODE
    ;

/* 405 */
io_mode_name
    : OUTPUT_PIN_MODE
    ;

/* 406 */
option_stmts
    : option_stmts error
    ;

/* 407 */
var_error_stmt
    : comment_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 408 */
asm_section
    : ASMSectionName asm_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 409 */
asm_section
    : ASMSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 410 */
asm_stmts
    : asm_stmts asm_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 411 */
asm_stmts
    : asm_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 412 */
asm_stmt
    : QUOTED_STRING
        {
        CurrentSemanticValue.statement = CreateExpressionStatement(	CreateFileNameExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 413 */
asm_stmt
    : VARIABLE_NAME '=' QUOTED_STRING
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateFileNameExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 414 */
asm_stmt
    : comment_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 415 */
asm_stmts
    : asm_stmts error
    ;

/* 416 */
ir_receive_section
    : IRReceiveSectionName ir_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 417 */
ir_receive_section
    : IRReceiveSectionName
        {
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        }
    ;

/* 418 */
ir_stmts
    : ir_stmts ir_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 419 */
ir_stmts
    : ir_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 420 */
ir_stmt
    : QUOTED_STRING
        {
        CurrentSemanticValue.statement = CreateExpressionStatement(	CreateFileNameExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        }
    ;

/* 421 */
ir_stmt
    : VARIABLE_NAME '=' QUOTED_STRING
        {
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateFileNameExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        }
    ;

/* 422 */
ir_stmt
    : state_stmt
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 423 */
ir_stmts
    : ir_stmts error
    ;

/* 424 */
ccode_section
    : CCodeSectionName c_stmts
        {
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        }
    ;

/* 425 */
c_stmts
    : c_stmts c_stmt
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        }
    ;

/* 426 */
c_stmts
    : c_stmts comment_stmt c_stmt
        {
        {
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-3].statements, ValueStack[ValueStack.Depth-2].statement );
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(CurrentSemanticValue.statements, ValueStack[ValueStack.Depth-1].statement );
        }
        }
    ;

/* 427 */
c_stmts
    : /* empty */
    ;

/* 428 */
c_function
    : ID '{' raw_text '}'
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeLabeledStatement() { Label = ValueStack[ValueStack.Depth-4].sval, Statement = ValueStack[ValueStack.Depth-2].statement }, CurrentLocationSpan );
        }
    ;

/* 429 */
c_function
    : ID error
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeLabeledStatement() { Label = ValueStack[ValueStack.Depth-2].sval }, CurrentLocationSpan );
        }
    ;

/* 430 */
c_stmt
    : c_function
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        }
    ;

/* 431 */
raw_text
    : /* empty */
        {
        CurrentSemanticValue.statement = CreateStatement( new CodeRawTextStatement(), CurrentLocationSpan );
        }
    ;

/* 432 */
raw_text
    : raw_text C_CODE
        {
        {
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-2].statement;
        ((CodeRawTextStatement)CurrentSemanticValue.statement).AddText( ValueStack[ValueStack.Depth-1].sval );
        }
        }
    ;

/* 433 */
raw_text
    : C_CODE
        {
        {
        CurrentSemanticValue.statement = new CodeRawTextStatement();
        ((CodeRawTextStatement)CurrentSemanticValue.statement).AddText( ValueStack[ValueStack.Depth-1].sval );
        CurrentSemanticValue.statement = CreateStatement( CurrentSemanticValue.statement, CurrentLocationSpan );
        }
        }
    ;

%%
