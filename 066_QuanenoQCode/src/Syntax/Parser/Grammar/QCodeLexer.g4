/*
 * Lexer grammar of the Q-Code script language.
 *
 * Token numbers are fixed by QCodeTokens.tokens (the constants of QCodeLexer.cs); the visitors
 * and the error listener use them as numbers. Section header rules record the current section
 * (actions), and section-specific tokens are gated on it (predicates); both are dispatched by
 * QCodeLexer.RuleActions.cs through rule, action and predicate indices, so rules keep this order.
 * The C# code taken from the generated lexer is only its serialized ATN (QCodeLexer.Atn.cs):
 *   antlr4 -Dlanguage=CSharp -package Quaneno.QCode.Syntax.Parser QCodeLexer.g4
 */
lexer grammar QCodeLexer;

options { tokenVocab = QCodeTokens; }

channels { NEWLINE, WHITE }

// 0
fragment DIGIT : [0-9] ;

// 1 - 14: option section values
OPTION_V30 : '3' ('.' '0'+)? [vV] {isOptionSection()}? ;
OPTION_V45 : '4.5' '0'* [vV] {isOptionSection()}? ;
OPTION_V : DIGIT+ ('.' DIGIT+)? [vV] {isOptionSection()}? -> type(C_RAW_TEXT) ;
OPTION_FD : [1357] HWS* '/' HWS* [248] HWS* [sSdD] {isOptionSection()}? ;
OPTION_PW : ([pP] | P U L L '-' H I G H) ':' [wW] {isOptionSection()}? ;
OPTION_PS : ([pP] | P U L L '-' H I G H) ':' [sS] {isOptionSection()}? ;
OPTION_FREQ_38 : '38.5' [kK]? {isOptionSection()}? ;
OPTION_FREQ_55 : '55.5' [kK]? {isOptionSection()}? ;
OPTION_FREQ_125 : '125' [kK] {isOptionSection()}? ;
OPTION_OHM : DIGIT+ ('.' DIGIT+)? [kK]? HWS* O H M {isOptionSection()}? -> type(C_RAW_TEXT) ;
OPTION_BPS : DIGIT+ [a-zA-Z]* B P S {isOptionSection()}? -> type(C_RAW_TEXT) ;
OPTION_SIZE : DIGIT+ [kKmMgG]? B (I T)? {isOptionSection()}? -> type(SIZE) ;
OPTION_KEY : ( WORD ('-' [a-zA-Z0-9_]+)+ (':' [a-zA-Z]+)? | P W M ' ' C U R R E N T ) {isOptionSection()}? -> type(ID) ;
OPTION_RAW_KEY : C L I E N T {isOptionSection()}? -> type(ID), pushMode(OPTION_RAW_TEXT) ;

// 15 - 18: I/O pin section
IOPIN_IO_OD : I O '-' O D {isIoPinSection()}? -> type(ID) ;
IOPIN_IO_P : I O '-' P {isIoPinSection()}? -> type(ID) ;
IOPIN_ID : WORD ('-' [a-zA-Z0-9_]+)+ {isIoPinSection()}? -> type(ID) ;
IOPIN_ID2 : WORD '.' [a-zA-Z0-9_]+ {isIoPinSection()}? -> type(ID) ;

// 19 - 20
C_RAW_TEXT : ~[[\r\n \t] ~[\r\n]* {isCCodeSection()}? ;
ASM_LBRACE : '{' {isAsmSection()}? -> type(LBRACE), pushMode(ASM_BODY) ;

// 21 - 40
PORT : P [a-hA-H] ;
PIN : P [a-hA-H] '.' DIGIT+ ;
PIN_NO_DOT : P [a-hA-H] DIGIT+ {isOptionSection()}? -> type(PIN) ;
TIME_S : DIGIT+ ('.' DIGIT+)? S ;
TIME_MS : DIGIT+ ('.' DIGIT+)? M S ;
TIME_US : DIGIT+ U S ;
TIME_SEC : DIGIT+ ('.' DIGIT+)? S E C {isPathSection()}? ;
SIZE : DIGIT+ [kKmM]? B {isRecordSection()}? ;
MHZ : DIGIT+ ('.' DIGIT+)? M H Z ;
KHZ : DIGIT+ ('.' DIGIT+)? K H Z ;
HZ : DIGIT+ ('.' DIGIT+)? H Z ;
FLOAT : DIGIT+ '.' DIGIT+ ;
PERCENT : DIGIT+ ('.' DIGIT+)? '%' {isOptionSection() || isPathSection()}? ;
FILENAME_LINE : ~[[;\r\n \t] ~[;\r\n]* {isFileNameSection()}? -> type(ID) ;
NUMBER : DIGIT+ | '0' [xX] HEX+ | '0' [bB] [01]+ ;
CH : C H DIGIT+ ;
ID_BIT : WORD '.' DIGIT+ ;
SIMPLE_FILENAME : [a-zA-Z0-9_]+ ('.' [a-zA-Z] [a-zA-Z0-9_]*)+ ;
ALIASSUB : '$' WORD '.' [a-zA-Z0-9_]+ ;
ALIAS : '$' WORD ;

// 41 - 45: I/O, record and IR receive sections
GND : G N D {isIoSection()}? ;
VDD : V D D {isIoSection()}? ;
IO_ID : WORD ('-' [a-zA-Z0-9_]+)+ {isIoSection()}? -> type(ID) ;
RECORD_ID : WORD ('-' [a-zA-Z0-9_]+)+ {isRecordSection()}? -> type(ID) ;
IR_PATH_NAME : C O D E HWS* '[' HWS* (DIGIT+ | '0' [xX] HEX+) HWS* ']' {isIrReceiveSection()}? ;

// 46 - 55: keywords of the path sections
SWITCH : S W I T C H {isPathSection()}? ;
FOR : F O R {isPathSection()}? ;
IF : I F {isPathSection()}? ;
ELSE : E L S E {isPathSection()}? ;
STEP : S T E P {isPathSection()}? ;
IN : I N {isPathSection()}? ;
DO : D O {isPathSection()}? ;
WHILE : W H I L E {isPathSection()}? ;
PATH_NOTE : [a-gA-G] '#' DIGIT {isPathSection()}? ;
PATH_ID : '@' WORD '.' [a-zA-Z0-9_]+ {isPathSection()}? -> type(ID) ;

// 56 - 67
ID : '@'? WORD ;
AT : '@' ;
COMMA : ',' ;
FROM_TO : '..' ;
LBRACKET : '[' ;
RBRACKET : ']' ;
STATE_COLON : ':' {isStateSection()}? -> type(COLON), pushMode(STATE_PATH) ;
COLON : ':' ;
FILE_EQU : '=' {isFileSection()}? -> type(EQU), pushMode(VOICE_FILE) ;
VR_EQU : '=' {isVrSection()}? -> type(EQU), pushMode(VR_VALUE) ;
LEDSTR_EQU : '=' {isLedStripSection()}? -> type(EQU), pushMode(LEDSTR_VALUE) ;
EQU : '=' ;

// 68 - 92: operators and brackets
ADD : '+' ;
SUB : '-' ;
AND : '&' ;
OR : '|' ;
XOR : '^' ;
NOT : '!' ;
NOT_EQU : '!=' ;
GREATER : '>' ;
GREATER_EQUAL : '>=' ;
LESS : '<' ;
LESS_EQUAL : '<=' ;
QUESTION : '?' ;
LSHIFT : '<<' ;
RSHIFT : '>>' ;
STAR : '*' ;
SLASH : '/' ;
MODULO : '%' ;
ADDEQU : '+=' ;
SUBEQU : '-=' ;
INC : '++' ;
DEC : '--' ;
LBRACE : '{' ;
RBRACE : '}' ;
LQUOTE : '(' ;
RQUOTE : ')' ;

// 93 - 120: letters without case, words
fragment A : [aA] ; fragment B : [bB] ; fragment C : [cC] ; fragment D : [dD] ; fragment E : [eE] ;
fragment F : [fF] ; fragment G : [gG] ; fragment H : [hH] ; fragment I : [iI] ; fragment J : [jJ] ;
fragment K : [kK] ; fragment L : [lL] ; fragment M : [mM] ; fragment N : [nN] ; fragment O : [oO] ;
fragment P : [pP] ; fragment Q : [qQ] ; fragment R : [rR] ; fragment S : [sS] ; fragment T : [tT] ;
fragment U : [uU] ; fragment V : [vV] ; fragment W : [wW] ; fragment X : [xX] ; fragment Y : [yY] ;
fragment Z : [zZ] ;
fragment WORD : [a-zA-Z_\u0080-\uFFFE] [a-zA-Z0-9_\u0080-\uFFFE]* ;
fragment HEX : [0-9a-fA-F] ;

// 121 - 125
STRING : '"' ~["\r\n]* '"' ;
WS : [ \t\u3000]+ -> channel(WHITE) ;
NL : ('\r'? '\n' | '\r') -> channel(NEWLINE) ;
COMMENT : ';' ~[\r\n]* -> channel(HIDDEN) ;
OTHER : . ;

// 126 - 178: section headers
ACTION_SECTION
    : '[' HWS* A C T I O N HWS+ F I L E HWS* ']'
      {
                  currentSection = ACTION_SECTION;
              }
    ;

ACTIONIO_SECTION
    : '[' HWS* A C T I O N HWS* ']'
      {
                  currentSection = ACTIONIO_SECTION;
              }
    ;

ACTIONMARK_SECTION
    : '[' HWS* A C T I O N HWS+ M A R K HWS* ']'
      {
                  currentSection = ACTIONMARK_SECTION;
              }
    ;

ASM_SECTION
    : '[' HWS* A S M HWS* ']'
      {
                  currentSection = ASM_SECTION;
              }
    ;

BACKGROUND1_SECTION
    : '[' HWS* B A C K G R O U N D '1' HWS* ']'
      {
                  currentSection = BACKGROUND1_SECTION;
              }
    ;

BACKGROUND2_SECTION
    : '[' HWS* B A C K G R O U N D '2' HWS* ']'
      {
                  currentSection = BACKGROUND2_SECTION;
              }
    ;

BACKGROUND3_SECTION
    : '[' HWS* B A C K G R O U N D '3' HWS* ']'
      {
                  currentSection = BACKGROUND3_SECTION;
              }
    ;

CORE_SECTION
    : '[' HWS* C O R E HWS* ']'
      {
                  currentSection = CORE_SECTION;
              }
    ;

ENVELOPE_SECTION
    : '[' HWS* E N V E L O P E HWS+ F I L E HWS* ']'
      {
                  currentSection = ENVELOPE_SECTION;
              }
    ;

IO_SECTION
    : '[' HWS* I '/' O HWS* ']'
      {
                  currentSection = IO_SECTION;
              }
    ;

IO_EXPANDER_SECTION
    : '[' HWS* I '/' O HWS+ E X P A N D E R HWS* ']'
      {
                  currentSection = IO_EXPANDER_SECTION;
              }
    ;

IOPIN_SECTION
    : '[' HWS* I '/' O HWS+ P I N HWS* ']'
      {
                  currentSection = IOPIN_SECTION;
              }
    ;

INPUT_STATE_SECTION
    : '[' HWS* I N P U T HWS+ S T A T E HWS* ']'
      {
                  currentSection = INPUT_STATE_SECTION;
              }
    ;

INPUT_STATE_EXP0_SECTION
    : '[' HWS* I N P U T HWS+ S T A T E HWS+ E X P '0' HWS* ']'
      {
                  currentSection = INPUT_STATE_EXP0_SECTION;
              }
    ;

INPUT_STATE_EXP1_SECTION
    : '[' HWS* I N P U T HWS+ S T A T E HWS+ E X P '1' HWS* ']'
      {
                  currentSection = INPUT_STATE_EXP1_SECTION;
              }
    ;

INPUT_STATE_EXP2_SECTION
    : '[' HWS* I N P U T HWS+ S T A T E HWS+ E X P '2' HWS* ']'
      {
                  currentSection = INPUT_STATE_EXP2_SECTION;
              }
    ;

INPUT_STATE_EXP3_SECTION
    : '[' HWS* I N P U T HWS+ S T A T E HWS+ E X P '3' HWS* ']'
      {
                  currentSection = INPUT_STATE_EXP3_SECTION;
              }
    ;

INSTRUMENT_SECTION
    : '[' HWS* I N S T R U M E N T HWS* ']'
      {
                  currentSection = INSTRUMENT_SECTION;
              }
    ;

INTERRUPT_SECTION
    : '[' HWS* I N T E R R U P T HWS* ']'
      {
                  currentSection = INTERRUPT_SECTION;
              }
    ;

IR_RECEIVE_SECTION
    : '[' HWS* I R HWS+ R E C E I V E HWS* ']'
      {
                  currentSection = IR_RECEIVE_SECTION;
              }
    ;

LEDSTRING_SECTION
    : '[' HWS* L E D HWS+ S T R I N G HWS* ']'
      {
                  currentSection = LEDSTRING_SECTION;
              }
    ;

LEDSTRIP_SECTION
    : '[' HWS* L E D HWS+ S T R I P HWS* ']'
      {
                  currentSection = LEDSTRIP_SECTION;
              }
    ;

MACRO_SECTION
    : '[' HWS* M A C R O HWS* ']'
      {
                  currentSection = MACRO_SECTION;
              }
    ;

MDB_SECTION
    : '[' HWS* M E L O D Y HWS+ D A T A B A S E HWS* ']'
      {
                  currentSection = MDB_SECTION;
              }
    ;

MELODYMARK_STATE_SECTION
    : '[' HWS* M E L O D Y HWS+ M A R K HWS* ']'
      {
                  currentSection = MELODYMARK_STATE_SECTION;
              }
    ;

MEMORY_SECTION
    : '[' HWS* M E M O R Y HWS* ']'
      {
                  currentSection = MEMORY_SECTION;
              }
    ;

MUSIC_SECTION
    : '[' HWS* M U S I C HWS+ F I L E HWS* ']'
      {
                  currentSection = MUSIC_SECTION;
              }
    ;

NOTEON_SECTION
    : '[' HWS* N O T E HWS+ O N HWS* ']'
      {
                  currentSection = NOTEON_SECTION;
              }
    ;

OPTION_SECTION
    : '[' HWS* O P T I O N HWS* ']'
      {
                  currentSection = OPTION_SECTION;
              }
    ;

OUTPUT_STATE_SECTION
    : '[' HWS* O U T P U T HWS+ S T A T E HWS* ']'
      {
                  currentSection = OUTPUT_STATE_SECTION;
              }
    ;

OUTPUT_STATE_EXP0_SECTION
    : '[' HWS* O U T P U T HWS+ S T A T E HWS+ E X P '0' HWS* ']'
      {
                  currentSection = OUTPUT_STATE_EXP0_SECTION;
              }
    ;

OUTPUT_STATE_EXP1_SECTION
    : '[' HWS* O U T P U T HWS+ S T A T E HWS+ E X P '1' HWS* ']'
      {
                  currentSection = OUTPUT_STATE_EXP1_SECTION;
              }
    ;

OUTPUT_STATE_EXP2_SECTION
    : '[' HWS* O U T P U T HWS+ S T A T E HWS+ E X P '2' HWS* ']'
      {
                  currentSection = OUTPUT_STATE_EXP2_SECTION;
              }
    ;

OUTPUT_STATE_EXP3_SECTION
    : '[' HWS* O U T P U T HWS+ S T A T E HWS+ E X P '3' HWS* ']'
      {
                  currentSection = OUTPUT_STATE_EXP3_SECTION;
              }
    ;

PATH_SECTION
    : '[' HWS* P A T H HWS* ']'
      {
                  currentSection = PATH_SECTION;
              }
    ;

PWMIO_SECTION
    : '[' HWS* P W M '-' I O HWS* ']'
      {
                  currentSection = PWMIO_SECTION;
              }
    ;

PWMIO_MARK_SECTION
    : '[' HWS* P W M '-' I O HWS+ M A R K HWS* ']'
      {
                  currentSection = PWMIO_MARK_SECTION;
              }
    ;

QIO_SECTION
    : '[' HWS* Q I O HWS* ']'
      {
                  currentSection = QIO_SECTION;
              }
    ;

QIO_CUSTOM_SECTION
    : '[' HWS* Q I O HWS+ C U S T O M HWS* ']'
      {
                  currentSection = QIO_CUSTOM_SECTION;
              }
    ;

RECORD_SECTION
    : '[' HWS* R E C O R D HWS* ']'
      {
                  currentSection = RECORD_SECTION;
              }
    ;

SENTENCE_SECTION
    : '[' HWS* S E N T E N C E HWS* ']'
      {
                  currentSection = SENTENCE_SECTION;
              }
    ;

SPI_FLASH_SECTION
    : '[' HWS* S P I HWS+ F L A S H HWS* ']'
      {
                  currentSection = SPI_FLASH_SECTION;
              }
    ;

SUBROUTINE_SECTION
    : '[' HWS* S U B R O U T I N E HWS* ']'
      {
                  currentSection = SUBROUTINE_SECTION;
              }
    ;

STORAGE_VARIABLE_SECTION
    : '[' HWS* S T O R A G E HWS+ V A R I A B L E HWS* ']'
      {
                  currentSection = STORAGE_VARIABLE_SECTION;
              }
    ;

SYMBOL_SECTION
    : '[' HWS* S Y M B O L HWS* ']'
      {
                  currentSection = SYMBOL_SECTION;
              }
    ;

TABLE_SECTION
    : '[' HWS* T A B L E HWS* ']'
      {
                  currentSection = TABLE_SECTION;
              }
    ;

TOUCHKEY_FILE_SECTION
    : '[' HWS* T O U C H K E Y HWS+ F I L E HWS* ']'
      {
                  currentSection = TOUCHKEY_FILE_SECTION;
              }
    ;

VARIABLE_SECTION
    : '[' HWS* V A R I A B L E HWS* ']'
      {
                  currentSection = VARIABLE_SECTION;
              }
    ;

VOICE_FILE_SECTION
    : '[' HWS* V O I C E HWS+ F I L E HWS* ']'
      {
                  currentSection = VOICE_FILE_SECTION;
              }
    ;

VR_SECTION
    : '[' HWS* V R HWS* ']'
      {
                  currentSection = VR_SECTION;
              }
    ;

WAVE_MARK_SECTION
    : '[' HWS* W A V E HWS+ M A R K HWS* ']'
      {
                  currentSection = WAVE_MARK_SECTION;
              }
    ;

C_CODE_SECTION
    : '[' HWS* C '-' C O D E HWS* ']'
      {
                  currentSection = C_CODE_SECTION;
              }
    ;

QFID_SECTION
    : '[' HWS* Q F I D HWS* ']'
      {
                  currentSection = QFID_SECTION;
              }
    ;

fragment HWS : [ \t] ;

// option value written as raw text up to the end of the line (Client = ...)
mode OPTION_RAW_TEXT;
OPTION_WS : [ \t]+ -> channel(WHITE) ;
OPTION_NL : ('\r'? '\n' | '\r') -> type(NL), channel(NEWLINE), popMode ;
OPTION_COMMENT : ';' ~[\r\n]* -> channel(HIDDEN) ;
OPTION_EQU : '=' -> type(EQU) ;
OPTION_TEXT : ~[=;\r\n \t] (~[;\r\n]* ~[;\r\n \t])? -> type(C_RAW_TEXT) ;

// input state and QFID paths of one line
mode STATE_PATH;
STATE_WS : [ \t]+ -> type(WS), channel(WHITE) ;
STATE_NL : ('\r'? '\n' | '\r') -> type(NL), channel(NEWLINE), popMode ;
STATE_COMMENT : ';' ~[\r\n]* -> channel(HIDDEN) ;
STATE_SLASH : '/' -> type(SLASH) ;
STATE_ID : '@'? WORD -> type(ID) ;
STATE_NUMBER : DIGIT+ -> type(NUMBER) ;
STATE_UNKNOWN : . ;

// file name after "=" in the file sections
mode VOICE_FILE;
VF_WS : [ \t]+ -> type(WS), channel(WHITE) ;
VF_NL : ('\r'? '\n' | '\r') -> type(NL), channel(NEWLINE), popMode ;
VF_COMMENT : ';' ~[\r\n]* -> channel(HIDDEN) ;
VF_COMMA : ',' -> type(COMMA), mode(VOICE_FILE_PARAM) ;
VF_FILENAME : ~[,;\r\n \t] ~[,;\r\n \t]* ([ \t]+ ~[,;\r\n \t/] ~[,;\r\n \t]*)* -> type(ID), mode(VOICE_FILE_PARAM) ;
VF_OTHER : . ;

// value of a VR statement
mode VR_VALUE;
VR_WS : [ \t]+ -> channel(WHITE) ;
VR_NL : ('\r'? '\n' | '\r') -> channel(NEWLINE), popMode ;
VR_COMMENT : ';' ~[\r\n]* -> channel(HIDDEN) ;
VR_TEXT : ~[;\r\n \t] (~[;\r\n]* ~[;\r\n \t])? -> type(ID) ;

// parameters after the file name of a file statement
mode VOICE_FILE_PARAM;
VFP_WS : [ \t]+ -> channel(WHITE) ;
VFP_NL : ('\r'? '\n' | '\r') -> type(NL), channel(NEWLINE), popMode ;
VFP_COMMENT : ';' ~[\r\n]* -> channel(HIDDEN) ;
VFP_COMMA : ',' -> type(COMMA) ;
VFP_SLASH : '/' -> type(SLASH) ;
VFP_EQU : '=' -> type(EQU) ;
VFP_NUMBER : '-'? DIGIT+ -> type(NUMBER) ;
VFP_ID : [a-zA-Z_] [a-zA-Z0-9_.\-]* -> type(ID) ;
VFP_UNKNOWN : . ;

// lines of an asm block
mode ASM_BODY;
ASM_WS : [ \t]+ -> channel(WHITE) ;
ASM_NL : ('\r'? '\n' | '\r') -> channel(NEWLINE) ;
ASM_RBRACE : '}' -> type(RBRACE), popMode ;
ASM_LINE : ~[} \t\r\n] ~[}\r\n]* ;

// file name after "=" in the LED strip section
mode LEDSTR_VALUE;
LS_WS : [ \t]+ -> channel(WHITE) ;
LS_NL : ('\r'? '\n' | '\r') -> type(NL), channel(NEWLINE), popMode ;
LS_COMMENT : ';' ~[\r\n]* -> channel(HIDDEN) ;
LS_COMMA : ',' -> type(COMMA), mode(LEDSTRIP_FILE_PARAM) ;
LS_NUMBER : DIGIT+ -> type(NUMBER) ;
LS_FILENAME : ~[,;\r\n \t0-9] (~[,;\r\n]* ~[,;\r\n \t])? -> type(ID) ;
LS_OTHER : . ;

// options after the file name of an LED strip statement
mode LEDSTRIP_FILE_PARAM;
LSF_WS : [ \t]+ -> channel(WHITE) ;
LSF_NL : ('\r'? '\n' | '\r') -> type(NL), channel(NEWLINE), popMode ;
LSF_COMMENT : ';' ~[\r\n]* -> channel(HIDDEN) ;
LSF_COMMA : ',' -> type(COMMA) ;
LSF_EQU : '=' -> type(EQU) ;
LSF_NUMBER : DIGIT+ -> type(NUMBER) ;
LSF_ID : [a-zA-Z_] [a-zA-Z0-9_.\-]* -> type(ID) ;
LSF_UNKNOWN : . ;
