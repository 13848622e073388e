/*
 * Token kinds for the TELTENIX assembly parser, each with an explicit integer value, running
 * without gaps from 2 through 109. Groups are punctuation, names and literals, registers, pseudo
 * statements, debug info, built-in functions, the instruction kind and expression operators. Since
 * every member has its own number, moving a line keeps all values, but editing a number changes
 * what code comparing integer token values sees.
 */
using Quaneno.Assembly.Asm.TELTENIX.Statements;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm.TELTENIX.Parse
{
    internal enum Tokens
    {
        /// <summary>
        /// Numbering starts at 2, so no member has value 0 or 1 and a default-initialized Tokens
        /// value matches no name.
        /// </summary>
        error = 2,
        EOF = 3,
        LIST = 4,
        LQUOTE = 5,
        RQUOTE = 6,
        CR = 7,
        COMMA = 8,
        COLON = 9,
        IMMEDIATE_PREFIX = 10,

        /// <summary>
        /// Name and literal kinds follow the punctuation kinds directly, taking 11 through 18.
        /// </summary>
        COMMAND = 11,
        IDENTIFIER = 12,
        LABEL = 13,
        STRING = 14,
        CHEAPLABEL = 15,
        NUMBER = 16,
        FLOAT = 17,
        UNKNOWN = 18,

        /* ----- Ny86010 registers ----- */
        X = 19,
        /// <summary>
        /// Registers X, Y and A take 19 to 21, between the literal kinds and the first pseudo
        /// statement at 22.
        /// </summary>
        Y = 20,
        A = 21,
        /* ----- pseudo statement ----- */
        PSEUDO_AUTOIMPORT = 22,
        PSEUDO_BSS = 23,
        PSEUDO_BYTE = 24,
        PSEUDO_CASE = 25,
        PSEUDO_CODE = 26,
        PSEUDO_CPU = 27,
        PSEUDO_DATA = 28,
        PSEUDO_DBG = 29,
        PSEUDO_DEBUGINFO = 30,
        PSEUDO_DEFINE = 31,
        PSEUDO_DWORD = 32,
        PSEUDO_ELSE = 33,
        PSEUDO_ELSEIF = 34,
        PSEUDO_ENDIF = 35,
        PSEUDO_ENDMACRO = 36,
        PSEUDO_ENDPROC = 37,
        PSEUDO_ENDREPEAT = 38,
        PSEUDO_ENDSCOPE = 39,
        PSEUDO_ENDSTRUCT = 40,
        PSEUDO_EQU = 41,
        PSEUDO_ERROR = 42,
        PSEUDO_EXTERN = 43,
        PSEUDO_EXTERNZP = 44,
        PSEUDO_FOPT = 45,
        PSEUDO_FORCEIMPORT = 46,
        PSEUDO_IF = 47,
        PSEUDO_IFBLANK = 48,
        PSEUDO_IFDEF = 49,
        PSEUDO_IFNBLANK = 50,
        PSEUDO_IFNDEF = 51,
        PSEUDO_INCBIN = 52,
        PSEUDO_INCLUDE = 53,
        PSEUDO_LABEL_EQU = 54,
        PSEUDO_LOCAL = 55,
        PSEUDO_MACPACK = 56,
        PSEUDO_MACRO = 57,
        PSEUDO_ORG = 58,
        PSEUDO_PROC = 59,
        PSEUDO_REPEAT = 60,
        PSEUDO_RES = 61,
        PSEUDO_SCOPE = 62,
        PSEUDO_SEGMENT = 63,
        PSEUDO_SETCPU = 64,
        PSEUDO_SMART = 65,
        PSEUDO_STRING = 66,
        PSEUDO_STRUCT = 67,
        PSEUDO_TAG = 68,
        PSEUDO_WORD = 69,
        PSEUDO_ZEROPAGE = 70,
        /// <summary>
        /// Pseudo kinds run alphabetically from 22 to 70, and LISTOUT is appended after them at 71.
        /// </summary>
        PSEUDO_LISTOUT = 71,
        /* ----- debug info ----- */
        DBG_FILE = 72,
        DBG_FUNC = 73,
        DBG_LINE = 74,
        DBG_SYM = 75,
        /// <summary>
        /// These two pseudo kinds, 76 and 77, follow the debug-info kinds, so a range over 22 to 71
        /// does not include them.
        /// </summary>
        PSEUDO_UNLOCKRSVMEM = 76,
        PSEUDO_NOCFGBLK = 77,

        /// <summary>
        /// Built-in function kinds take 78 through 83.
        /// </summary>
        FUNC_BANKBYTE = 78,
        FUNC_DEFINED = 79,
        FUNC_HIBYTE = 80,
        FUNC_LOBYTE = 81,
        FUNC_PARAMCOUNT = 82,
        FUNC_BLANK = 83,

        INSTRUCTION = 84,
        /// <summary>
        /// Operator kinds run alphabetically from 85 to 108, with UNARY last at 109.
        /// </summary>
        OP_ADD = 85,
        OP_BIT_AND = 86,
        OP_BIT_NOT = 87,
        OP_BIT_OR = 88,
        OP_BIT_XOR = 89,
        OP_BOOL_AND = 90,
        OP_BOOL_NOT = 91,
        OP_BOOL_OR = 92,
        OP_BOOL_XOR = 93,
        OP_CEIL = 94,
        OP_DIV = 95,
        OP_EQUAL = 96,
        OP_FLOOR = 97,
        OP_GREATER = 98,
        OP_GREATER_EQUAL = 99,
        OP_LESS = 100,
        OP_LESS_EQUAL = 101,
        OP_LSHIFT = 102,
        OP_MOD = 103,
        OP_MUL = 104,
        OP_NOT_EQUAL = 105,
        OP_ROUND = 106,
        OP_RSHIFT = 107,
        OP_SUB = 108,
        UNARY = 109,
    }
}
