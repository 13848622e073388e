/*
 * Defines the parser's token kinds and the value carried with a token or parsed construct. Token
 * numbers run from 2 to 116 with no gaps. They are grouped as literals and punctuation,
 * directives, operators, segment and listing keywords, loop and switch keywords, and a few
 * trailing kinds. ValueType has one field for each kind of value: integer, string, string list,
 * double, expression, expression list and element.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Core;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.NY45.Instructions;


namespace Quaneno.Assembly.Asm.NY45.Parse
{
    /// <summary>
    /// Every member has an explicit value, so reordering members leaves all numbers unchanged. A
    /// new member needs an unused value, and the next free one above the range is 117.
    /// </summary>
    internal enum Token
    {
        error = 2,
        EOF = 3,
        NUMBER = 4,
        FLOAT = 5,
        INST = 6,
        IDENTIFIER = 7,
        STRING = 8,
        UNKNOWN_TOKEN = 9,
        COMMA = 10,
        COLON = 11,
        LQUOTE = 12,
        RQUOTE = 13,
        /// <summary>
        /// Directive tokens fill 14 through 59 contiguously, and every one has the PSEUDO_ prefix,
        /// so a range check of 14 to 59 selects exactly these members.
        /// </summary>
        PSEUDO_ALIGN2 = 14,
        PSEUDO_CBLOCK = 15,
        PSEUDO_CODE = 16,
        PSEUDO_DATA = 17,
        PSEUDO_DEFINE = 18,
        PSEUDO_ELSE = 19,
        PSEUDO_ELSEIF = 20,
        /// <summary>
        /// Each _SKIP member is a separate token kind with its own number, listed beside its plain
        /// form: ELSE, IFDEF, IFNDEF and IF.
        /// </summary>
        PSEUDO_ELSE_SKIP = 21,
        PSEUDO_END = 22,
        PSEUDO_ENDC = 23,
        PSEUDO_ENDIF = 24,
        PSEUDO_ENDMACRO = 25,
        PSEUDO_ENDS = 26,
        PSEUDO_EQUAL = 27,
        PSEUDO_ERROR = 28,
        PSEUDO_EXITM = 29,
        PSEUDO_EXTERN = 30,
        PSEUDO_IF = 31,
        PSEUDO_IFDEF = 32,
        PSEUDO_WEAKSYM = 33,
        PSEUDO_IFDEF_SKIP = 34,
        PSEUDO_IFNDEF = 35,
        PSEUDO_IFNDEF_SKIP = 36,
        PSEUDO_IF_SKIP = 37,
        PSEUDO_INCBIN = 38,
        PSEUDO_INCLUDE = 39,
        PSEUDO_LOCAL = 40,
        PSEUDO_MACRO = 41,
        PSEUDO_MESSG = 42,
        PSEUDO_ORG = 43,
        PSEUDO_ORGALIGN = 44,
        PSEUDO_SEGMENT = 45,
        PSEUDO_UNDEFINE = 46,
        PSEUDO_VARIABLE = 47,
        PSEUDO_WORD =48,
        PSEUDO_CONSTANT = 49,
        PSEUDO_STRING = 50,
        PSEUDO_BANKSEL = 51,
        PSEUDO_DEFLABEL = 52,
        PSEUDO_DEFINED = 53,
        PSEUDO_RES = 54,
        PSEUDO_LISTOUT= 55,
        PSEUDO_FILE = 56,
        PSEUDO_LINE = 57,
        PSEUDO_DEBUGINFO = 58,
        PSEUDO_PRAGMA = 59,
        /// <summary>
        /// Operator tokens fill 60 through 93 as one contiguous run, so a range check of 60 to 93
        /// picks out exactly the OP_ members.
        /// </summary>
        OP_ADD = 60,
        OP_BIT_AND = 61,
        OP_BIT_NOT = 62,
        OP_BIT_OR = 63,
        OP_BIT_XOR = 64,
        OP_BOOL_AND = 65,
        OP_BOOL_NOT = 66,
        OP_BOOL_OR = 67,
        OP_BOOL_XOR = 68,
        OP_CEIL = 69,
        OP_ABS = 70,
        OP_DIV = 71,
        OP_EQUAL = 72,
        OP_FLOOR = 73,
        OP_GREATER = 74,
        OP_GREATER_EQUAL = 75,
        OP_HIGH = 76,
        OP_HIGH0 = 77,
        OP_HIGH1 = 78,
        OP_LESS = 79,
        OP_LESS_EQUAL = 80,
        OP_LOW = 81,
        OP_LOW0 = 82,
        OP_LOW1 = 83,
        OP_LSHIFT = 84,
        OP_MID = 85,
        OP_MID0 = 86,
        OP_MID1 = 87,
        OP_MOD = 88,
        OP_MUL = 89,
        OP_NOT_EQUAL = 90,
        OP_ROUND = 91,
        OP_RSHIFT = 92,
        OP_SUB = 93,
        SEG_CODE = 94,
        LIST = 95,
        /// <summary>
        /// FOR through CONTINUE (96 to 109) hold the loop and switch keywords, and they follow
        /// SEG_CODE and LIST.
        /// </summary>
        FOR = 96,
        ENDFOR = 97,
        TO = 98,
        STEP = 99,
        REPEAT = 100,
        UNTIL = 101,
        WHILE = 102,
        ENDW = 103,
        SWITCH = 104,
        ENDSW = 105,
        CASE = 106,
        DEFAULT = 107,
        BREAK = 108,
        CONTINUE = 109,
        NOW_PC = 110,
        CR = 111,
        UNKNOWN = 112,
        PRIORITY1 = 113,
        PRIORITY2 = 114,
        BITMASK = 115,
        UNARY = 116,
    }

    /// <summary>
    /// This struct shares its name with System.ValueType, so inside this namespace the bare name
    /// ValueType means this struct. As a struct it is copied by value: n, f and the s reference are
    /// copied, but copies share the same strList, exprList, expr and el objects, so a list changed
    /// through one copy shows the change in the others.
    /// </summary>
    internal struct ValueType
    {
        public int n;
        public string s;
        public List<String> strList;
        public double f;
        public IExpression expr;
        public List<IExpression> exprList;
        public IElement el;
    }
}
