namespace Quaneno.Assembly.Asm
{
    /// <summary>
    /// Numeric message codes; E codes are errors, W codes are warnings, and each value equals its
    /// digits.
    /// </summary>
    public enum MessageCode
    {
        /* many to 1 */
        E00042 = 42,

        /* use of an alias before being defined, an error can be reported as opened packages who can not be resolved*/
        E00127 = 127,

        /* Cannot use a type from a source file that was not referenced*/
        E00134 = 134,

        /* type conflicts with another declaration previously defined at line ..., an error can be reported as opened packages who can not be resolved */
        E00142 = 142,

        /* Duplicate type definition. */
        E00143 = 143,

        /* Specified source file number exceeds the maximum possible source file number */
        E00147 = 147,

        /* Export of a symbol at different addresses is not possible */
        E00172 = 172,

        /* A symbol is defined more than once */
        E00173 = 173,

        /* 1. undefined symbol XXX is specified externally, 2. XXX extern symbol not defined. -- same as e00002, duplicated*/
        E10001 = 10001,

        /* publish 'xxx' not found */
        E10002 = 10002,

        /* invalid parameter */
        E10003 = 10003,
        /// <summary>
        /// Code reserved without description; keep the value so numbering stays stable.
        /// </summary>
        E10004 = 10004,

        /* specified value exceeds %d bits */
        E10005 = 10005,

        /* scale table 'xxx' not found */
        E11001 = 11001,

        /* array size is zero */
        E11002 = 11002,

        /* file name must be specified */
        E11003 = 11003,

        /* local macro records overflow */
        E11004 = 11004,

        /* macro records overflow */
        E11005 = 11005,

        /* symbol 'xxx' must be defined before used in .align directive */
        E11006 = 11006,

        /* .align operand exceed value range (2-254) */
        E11007 = 11007,

        /* invalid use of locason */
        E11008 = 11008,

        /* only one lccb can be set */
        E11009 = 11009,

        /* interrupt identification bit overflow */
        E11010 = 11010,

        /* psw bit 0 and block 1 conflict */
        E11011 = 11011,

        /* label 'xxx' have already defined */
        E11012 = 11012,

        /* nested labring definition not allowed */
        E11013 = 11013,

        /* instruction 'xxx' temporarily undefined */
        E11014 = 11014,

        /* assembled by mistake as different instruction */
        E11015 = 11015,

        /* external symbol 'xxx' is not defined as a symbol to be imported in the program */
        E11016 = 11016,

        /* XXX has been defined as an externally defined symbol */
        E11017 = 11017,

        /* syntax error */
        E11018 = 11018,

        /* Cannot use variables in this location */
        E11019 = 11019,
        /// <summary>
        /// Value reserved without description; existing numbers must not be renumbered.
        /// </summary>
        E11020 = 11020,
        E11021 = 11021,

        /* data constant value out of range (use HOW table) */
        E11022 = 11022,

        /* external symbol definition format is illegal */
        E11023 = 11023,

        /* bit access illegal */
        E11024 = 11024,

        /* only one fpack can be set */
        E11025 = 11025,

        /* memory area not set in fpack specification */
        E11026 = 11026,

        /* symredo command input must be specified */
        E11027 = 11027,

        /* undefined symbol 'xxx' is specified externally */
        E11028 = 11028,

        /* destination 'addr_pos' is out of range (only 10 bits can be specified) */
        E11029 = 11029,

        /* division by zero is not possible */
        E11030 = 11030,

        /* this instruction cannot take a vector address as an operand */
        E11031 = 11031,

        /* external symbol 'xxx' overlaps with the assembler reserved word */
        E11032 = 11032,

        /* rbank/[rbank]operand is out of range (0 <=operand<=15) */
        E11033 = 11033,

        /* irb #3, [irb]=0 has been detected. */
        E11034 = 11034,

        /* an iv not supporting fbit was detected. fbit specification is ignored */
        E11035 = 11035,

        /* .bss and .text operands are the same */
        E11101 = 11101,

        /* cannot discriminate between register name and variable name */
        E11102 = 11102,

        /* no current location counter */
        E11103 = 11103,

        /* specified value requires less than 2 bytes */
        E11104 = 11104,

        /* symbol separator (.) cannot be used for an rra operand indirect address */
        E11105 = 11105,

        /* an index register can only be used for operand p when com=1 is specified */
        E11106 = 11106,

        /* write specification can only be single or byte */
        E11201 = 11201,
        /// <summary>
        /// Reserved code; the gaps in this range keep later numbers fixed.
        /// </summary>
        E11202 = 11202,

        /* iv repeat number format error */
        E11203 = 11203,

        /* specify (n, m) */
        E11204 = 11204,

        /* operand format error */
        E11205 = 11205,

        /* operand 2 is zero */
        E11206 = 11206,

        /* usr label not specified before and after list definition */
        E11207 = 11207,

        /* missing or illegal operand value found for cfgblk command */
        E11208 = 11208,
        /// <summary>
        /// Reserved code; keep its numeric value unchanged.
        /// </summary>
        E11209 = 11209,

        /* Micon iv are not 'not' type */
        E11210 = 11210,

        /* nesting overflow in if-endi-else-elsei */
        E11211 = 11211,

        /// <summary>
        /// Reserved code without a message text.
        /// </summary>
        E11212 = 11212,

        /* pioinit command format error */
        E11213 = 11213,

        /* end is specified before exitm directive */
        E11214 = 11214,

        /* a string consisting of more than 80 characters cannot be specified for ctl directive */
        E11215 = 11215,

        /* bit selection count is only 8 at maximum */
        E11216 = 11216,

        /* unconditional branch destination for irb instruction should be a fixed address value or synbol */
        E11217 = 11217,

        /* iv has overflowed */
        E11218 = 11218,

        /* positional description is illegal */
        E11219 = 11219,

        /* macro indirect cannot be used */
        E11220 = 11220,

        /* macro macro nesting is not possible */
        E11221 = 11221,

        /* end symbol is duplicated */
        E11222 = 11222,

        /* psc operand is out of range */
        E11223 = 11223,

        /* operand cannot exceed 8 digits */
        E11224 = 11224,

        /* not defined as either word symbol or valuation symbol. */
        E11225 = 11225,

        /* lexical analysis error */
        E11226 = 11226,

        /* operand cannot exceed 16 digits */
        E11227 = 11227,

        /* too many definitions on the right from the equal sign */
        E11228 = 11228,

        /* the specified word size exceeds the range */
        E11229 = 11229,

        /* character string # character string has illegal operator */
        E11230 = 11230,

        /* program area overflow */
        E11231 = 11231,

        /* type XXX has incompatible structures, type YYY has structure ZZZ */
        E11232 = 11232,

        /* assembler detected internal error */
        E11233 = 11233,

        /* invalid immediate data */
        E11234 = 11234,

        /* width of operand exceeds */
        E11235 = 11235,

        /* cannot assign already defined type */
        E11236 = 11236,
        /// <summary>
        /// Reserved codes with no description; their values stay fixed.
        /// </summary>
        E11237 = 11237,
        E11238 = 11238,

        /* undefined variable */
        E11239 = 11239,
        /// <summary>
        /// The codes from here through E11260 have no descriptions but are kept so that reported
        /// numbers stay stable.
        /// </summary>
        E11240 = 11240,
        E11241 = 11241,
        E11242 = 11242,
        E11243 = 11243,
        E11244 = 11244,
        E11245 = 11245,
        E11246 = 11246,
        E11247 = 11247,
        E11248 = 11248,
        E11249 = 11249,
        E11250 = 11250,
        E11251 = 11251,
        E11252 = 11252,
        E11253 = 11253,
        E11254 = 11254,
        E11255 = 11255,
        E11256 = 11256,
        E11257 = 11257,
        E11258 = 11258,
        E11259 = 11259,
        E11260 = 11260,

        /* selO not valid, use  call sub name#k */
        E11261 = 11261,

        /* expression error */
        E11262 = 11262,
        /// <summary>
        /// Reserved code without description.
        /// </summary>
        E11263 = 11263,

        /* section name is too long */
        E11264 = 11264,

        /* section name must be defined before use it */
        E11265 = 11265,
        /// <summary>
        /// Reserved code without description.
        /// </summary>
        E11266 = 11266,

        /* only variable could be assigned to special register */
        E11267 = 11267,

        /* the type of symbol is inconsistent with the offset value of group */
        E11268 = 11268,

        /* It is necessary to specify the length of less than 2 bytes in defining the table */
        E11269 = 11269,

        /* the number of specifications in Arg for this instruction is illegal */
        E11270 = 11270,

        /* reserved word used where symbol required */
        E11271 = 11271,

        /* more than one IRQ5 ~ IRQ10 execution address values are referenced */
        E11272 = 11272,

        /* external symbol 'xxx' cannot be defined */
        E11273 = 11273,

        /* value exceeds the register size 65536 !? */
        E11274 = 11274,

        /* operand out of range */
        E11275 = 11275,

        /* specification of compatible switch is invalid, it is already specified in an option */
        W20001 = 20001
    }
}
