/*
 * Maps each assembler diagnostic code to its message text. MessageCode lists the codes, and an
 * ErrorMessage attribute on each member carries the text. GetMessage finds the member whose name
 * matches the code's ToString, reads that attribute by reflection, and returns the text unchanged
 * with any placeholders still in it. Codes are grouped by numeric range: errors below 20000 in
 * parse, fatal, load and link blocks, warnings from WarningStart, and information from InfoStart.
 * The two marker members carry no text.
 */
using System;
using Quaneno.Core;
using System.Linq;
using System.Reflection;

namespace Quaneno.Assembly
{
    /// <summary>
    /// Limited to fields, which is what lets it sit on enum members. AllowMultiple keeps its
    /// default of false, so a member carries at most one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ErrorMessage : Attribute
    {
        /// <summary>
        /// Set once by the constructor and exposed only through a getter, so the text cannot change
        /// after the attribute is built.
        /// </summary>
        private string _message;
        /// <summary>
        /// Stores the text as given; nothing checks it, so an empty string or null is kept as is.
        /// </summary>
        public ErrorMessage(string message)
        {
            _message = message;
        }

        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Looks the code up by member name. For E00020 (value 20), ec.ToString() gives "E00020",
        /// GetMember returns that one field, and its attribute yields "divide by zero.". Each call
        /// reflects again, and nothing here caches the result.
        /// </summary>
        public static string GetMessage(MessageCode ec)
        {
            Type type = typeof(MessageCode);
            // For an int cast to MessageCode that names no member, such as 13004, ToString returns
            // the digits, and GetMember finds nothing.
            MemberInfo[] memberInfos = type.GetMember(ec.ToString());
            // When GetMember returns an empty array, this index throws IndexOutOfRangeException.
            MemberInfo mInfo = memberInfos[0];
            // Passing false ignores inherited attributes. GetCustomAttribute returns null when the
            // field has no ErrorMessage, and the cast lets that null through.
            var attr = (ErrorMessage)mInfo.GetCustomAttribute(typeof(ErrorMessage), false);
            // For WarningStart and InfoStart, which have no attribute, attr is null and this line
            // throws NullReferenceException.
            return attr.Message;
        }
    }

    public enum MessageCode     
    {
        #region NO ERROR
        /// <summary>
        /// NoError carries an empty message, so looking it up returns an empty string rather than
        /// throwing.
        /// </summary>
        [ErrorMessage("")]
        NoError = 0,
        #endregion
        #region PARSE ERROR

        /// <summary>
        /// The parse block runs from 17 to 208.
        /// </summary>
        [ErrorMessage("user defined symbol cannot equal instruction name")]
        E00017 = 17,

        [ErrorMessage("divide by zero.")]
        E00020 = 20,

        [ErrorMessage("modulo by zero.")]
        E00021 = 21,

        [ErrorMessage("'endm' must be associated with 'macro'")]
        E00022 = 22,

        /// <summary>
        /// Placeholders such as {0} are composite-format slots. GetMessage returns them unfilled,
        /// and a caller fills them with string.Format.
        /// </summary>
        [ErrorMessage("invalid hexadecimal number '{0}'")]
        E00025 = 25,

        [ErrorMessage("invalid octal number '{0}'")]
        E00026 = 26,

        [ErrorMessage("invalid decimal number '{0}'")]
        E00027 = 27,

        [ErrorMessage("invalid binary number '{0}'")]
        E00028 = 28,

        [ErrorMessage("out of maximum value of hexadecimal number: {0}.")]
        E00029 = 29,

        /// <summary>
        /// {0} takes the required count and {1} the actual count. For example, string.Format with 2
        /// and 1 gives "Need 2 operand, but was 1".
        /// </summary>
        [ErrorMessage("Need {0} operand, but was {1}")]
        E00042 = 42,

        [ErrorMessage("syntax error, missing the right-side parenthesis ')'.")]
        E00043 = 43,

        /// <summary>
        /// The whole message is the first format argument, so the caller supplies all of its text.
        /// </summary>
        [ErrorMessage("{0}")]
        E00047 = 47,

        [ErrorMessage("syntax error, 'continue' should be in the directive loop")]
        E00050 = 50,

        [ErrorMessage("redefined constant is aborted.")]
        E00058 = 58,

        [ErrorMessage("syntax error, 'break' should be in the directive loop or 'switch'")]
        E00061 = 61,

        /// <summary>
        /// Two placeholders: the first argument fills {0} and the second fills {1}.
        /// </summary>
        [ErrorMessage("syntax error, '{0}' should follow the '{1}'")]
        E00072 = 72,

        [ErrorMessage("'endif should follow 'if', 'ifdef', or 'ifndef'.")]
        E00075 = 75,

        [ErrorMessage("syntax error, missing the initial value of 'equ' identifier")]
        E00084 = 84,

        [ErrorMessage("'exitm' out of the macro definition.")]
        E00086 = 86,

        [ErrorMessage("syntax error, 'for' clause is not completed. for example: 'for i=0 to 5'")]
        E00087 = 87,

        [ErrorMessage("ininite loop is prohibited")]
        E00096 = 96,

        /// <summary>
        /// W32804 below has this exact text, so callers tell the two apart by code rather than by
        /// message.
        /// </summary>
        [ErrorMessage("operand try to access the unimplemented SFR({0})")]
        E00123 = 123,

        [ErrorMessage("encounter a drifting label")]
        E00127 = 127,

        [ErrorMessage("string should be closed by the paired-double quotes")]
        E00131 = 131,

        [ErrorMessage("more than one 'default' presents in the 'switch' block")]
        E00132 = 132,

        [ErrorMessage("'{0}' unknown list option encountered")]
        E00136 = 136,

        [ErrorMessage("option '{0}' setting not found.")]
        E00137 = 137,

        [ErrorMessage("ic profile not found.")]
        E00140 = 140,

        [ErrorMessage("IC reset is not allowed. current setting is {0}.")]
        E00141 = 141,

        [ErrorMessage("cannot use reserved memory")]
        E00142 = 142,

        [ErrorMessage("overrun the program ROM size")]
        E00143 = 143,

        [ErrorMessage("overlaid memory space is not allowed (at {0})")]
        E00147 = 147,

        [ErrorMessage("unrecognized statement {0}")]
        E00151 = 151,

        [ErrorMessage("macro expansion exceeds the maximum expansion depth.")]
        E00156 = 156,

        [ErrorMessage("current loops exceed the maximum loop count.")]
        E00159 = 159,

        [ErrorMessage("program is terminated without 'end'")]
        E00161 = 161,

        /// <summary>
        /// E00167 differs only in the limit it names: 0xf here against 0xff.
        /// </summary>
        [ErrorMessage("expression {0} is out of byte scale 0xff.")]
        E00166 = 166,

        [ErrorMessage("expression {0} is out of byte scale 0xf.")]
        E00167 = 167,

        [ErrorMessage("config block file not found !")]
        E00172 = 172,

        [ErrorMessage("config block file is created by another ic type !")]
        E00173 = 173,

        [ErrorMessage("step-zero is not allowed.")]
        E00181 = 181,

        [ErrorMessage("melody format is not supported by NY5AxxxA")]
        E00189 = 189,

        /// <summary>
        /// {0} appears twice, and string.Format puts the same first argument in both places.
        /// </summary>
        [ErrorMessage("{0} file built by Voice_Encoder version number older than 2.50 cannot be included in company with other {0} files built by Voice_Encoder version number 2.50 or newer")]
        E00191 = 191,

        [ErrorMessage("operand out of range. (max is '{0}')")]
        E00196 = 196,

        [ErrorMessage("operand out of range. unimplement port register.")]
        E00199 = 199,

        [ErrorMessage("Use {0} instruction to clear interrupt flag may cause other interrupt flags accidentally cleared if other interrupts are issued immediately after.")]
        E00201 = 201,

        [ErrorMessage("Fail to add Package Test Program. Please contact the vendor or Quaneno for assistance.")]
        E00202 = 202,

        [ErrorMessage("The address of Package Test program has exceeded 64K words, and will not work correctly.")]
        E00203 = 203,

        [ErrorMessage("Jump to illegal address.")]
        E00204 = 204,

        /// <summary>
        /// W32799 repeats this text under a warning number.
        /// </summary>
        [ErrorMessage("Read the write-only register will get an unknown value.")]
        E00205 = 205,

        [ErrorMessage("GOTO is no longer supported. Use LGOTO instead.")]
        E00206 = 206,

        [ErrorMessage("CALL is no longer supported. Use LCALL instead.")]
        E00207 = 207,

        [ErrorMessage("Use instruction to set single bit may cause other bit accidentally cleared. Use {0} instead. please refer to 'NY8B062D Q&A.pdf'.")]
        E00208 = 208,

        #endregion PARSE_ERROR

        #region NYLIB FATAL ERROR

        /// <summary>
        /// The fatal block holds 10001 to 10004.
        /// </summary>
        [ErrorMessage("No filename specified.")]
        E10001 = 10001,

        [ErrorMessage("User cancelled.")]
        E10002 = 10002,

        /// <summary>
        /// The text contains a CR LF pair, so the formatted message spans at least two lines, and
        /// the argument's text starts on the second.
        /// </summary>
        [ErrorMessage("Internal error.\r\n{0}")]
        E10003 = 10003,

        [ErrorMessage("cannot open file '{0}'")]
        E10004 = 10004,

        #endregion

        #region LOAD_ERROR

        /// <summary>
        /// E11004, E11005 and E11006 share one text, so only the code distinguishes them.
        /// </summary>
        [ErrorMessage("cannot redefine symbol {0}.")]
        E11004 = 11004,

        [ErrorMessage("cannot redefine symbol {0}.")]
        E11005 = 11005,

        [ErrorMessage("cannot redefine symbol {0}.")]
        E11006 = 11006,

        [ErrorMessage("Undefined symbol {0}")]
        E11007 = 11007,

        [ErrorMessage("Unknow statement. unexpected '{0}'")]
        E11009 = 11009,

        [ErrorMessage("program is terminated with an opened 'if' scope")]
        E11016 = 11016,

        [ErrorMessage("program is terminated in an unfinished macro block (probably missing 'endm')")]
        E11017 = 11017,

        [ErrorMessage("expression is out of ic inst width ({0} bits).")]
        E11019 = 11019,

        [ErrorMessage("invalid operand: {0}")]
        E11021 = 11021,

        [ErrorMessage("invalid float expression.")]
        E11030 = 11030,

        [ErrorMessage("relocation expression too complex.")]
        E11031 = 11031,

        [ErrorMessage("include a file multiple times.")]
        E11032 = 11032,

        [ErrorMessage("rbank/[rbank] operand is out of range (0 <= operand <= 15)")]
        E11033 = 11033,

        [ErrorMessage("'.endscope' statement does not associate to '.scope' statement")]
        E11101 = 11101,

        [ErrorMessage("not supported addressing mode for instruction '{0}'")]
        E11102 = 11102,

        [ErrorMessage("unknown segment '{0}'")]
        E11103 = 11103,

        [ErrorMessage("'.paramcount' cannot being used outside macro")]
        E11104 = 11104,

        [ErrorMessage("not supported command")]
        E11105 = 11105,

        [ErrorMessage("'.externzp' label not defined in zero page.")]
        E11106 = 11106,

        [ErrorMessage("relative addressing mode out of range.")]
        E11107 = 11107,

        [ErrorMessage("Frequency divider control register OPMD[6:4] can only be 0 when High IRC Frequency is 8MHz.")]
        E11108 = 11108,

        [ErrorMessage("please set ic body before using any instruction.")]
        E11203 = 11203,

        [ErrorMessage("The segment 'ks' has been renamed. Please use 'ksb' instead.")]
        E11205 = 11205,

        [ErrorMessage("loading failure of instruction table.")]
        E11207 = 11207,

        [ErrorMessage("'switch' statement no end with 'endsw'.")]
        E11214 = 11214,

        [ErrorMessage("loop statement no end.")]
        E11215 = 11215,

        [ErrorMessage("unknow statement in cblock. (maybe forgot 'endc'? )")]
        E11219 = 11219,

        [ErrorMessage("miss ',' between cblock items.")]
        E11220 = 11220,

        [ErrorMessage("syntax error, redundant token after 'else'")]
        E11222 = 11222,

        [ErrorMessage("syntax error, too many comma token.")]
        E11223 = 11223,

        [ErrorMessage("syntax error, miss ideftifier.")]
        E11224 = 11224,

        [ErrorMessage("syntax error, expect a boolean expression, use '==' rather than '='")]
        E11225 = 11225,

        [ErrorMessage("syntax error, missng comma ','.")]
        E11226 = 11226,

        [ErrorMessage("syntax error, missing expression.")]
        E11227 = 11227,

        [ErrorMessage("empty 'dw'")]
        E11228 = 11228,

        [ErrorMessage("empty 'byte'")]
        E11229 = 11229,

        [ErrorMessage("empty 'nibble'")]
        E11230 = 11230,

        [ErrorMessage("macro expand parameters number not match the definition. expected: {0}, but was: {1}.")]
        E11231 = 11231,

        [ErrorMessage("assign value to macro parameter which is a external symbol but have not defined.")]
        E11234 = 11234,

        [ErrorMessage("use extern before declare label.")]
        E11235 = 11235,

        /// <summary>
        /// Same wording and argument order as E00042, differing only in case and number.
        /// </summary>
        [ErrorMessage("need {0} operand, but was {1}")]
        E11236 = 11236,

        [ErrorMessage("instruction undefine is forbidden.")]
        E11238 = 11238,

        [ErrorMessage("undefined symbol not found.")]
        E11239 = 11239,

        [ErrorMessage("undefined label is forbidden.")]
        E11240 = 11240,

        [ErrorMessage("using macro as instruction's operand is forbidden.")]
        E11242 = 11242,

        [ErrorMessage("use label as an operand of '.org' is invalid.")]
        E11243 = 11243,

        [ErrorMessage("voice scale not match")]
        E11247 = 11247,

        [ErrorMessage("not allow byte data.")]
        E11249 = 11249,

        [ErrorMessage("list statement can't using inn macro.")]
        E11250 = 11250,

        /// <summary>
        /// W20019 carries the same text with warning numbering.
        /// </summary>
        [ErrorMessage("don't use 'exitm' in loop.")]
        E11251 = 11251,

        [ErrorMessage("syntax error, ifdef statement format error.")]
        E11253 = 11253,

        [ErrorMessage("syntax error, ifndef statement format error.")]
        E11254 = 11254,

        [ErrorMessage("invalid name of 'equ' identifier.")]
        E11256 = 11256,

        [ErrorMessage("syntax error, invalid expression format '{0}'")]
        E11257 = 11257,
        /// <summary>
        /// The load block runs from 11004 to 11282.
        /// </summary>
        [ErrorMessage("operating string is invalid.")]
        E11260 = 11260,

        [ErrorMessage("this expression cannot evaluate as string.")]
        E11261 = 11261,

        [ErrorMessage("syntax error, encounter redundant tokens after 'repeat'")]
        E11266 = 11266,

        [ErrorMessage("syntax error, expression is require for 'until', for example: 'until SYM1==10'")]
        E11267 = 11267,

        [ErrorMessage("file format error.")]
        E11268 = 11268,

        [ErrorMessage("cannot open file.")]
        E11269 = 11269,

        [ErrorMessage("ic not support this file format.")]
        E11270 = 11270,

        [ErrorMessage("forward reference macro")]
        E11272 = 11272,

        [ErrorMessage("Cannot jump to label with minus offset.")]
        E11282 = 11282,
        #endregion

        #region LINK ERROR

        /// <summary>
        /// The link block holds 13001 to 13024, with gaps such as 13004 and 13021, which have no
        /// member.
        /// </summary>
        [ErrorMessage("word padding without aligment to 2 byte")]
        E13001 = 13001,

        [ErrorMessage("Not specified linker script")]
        E13002 = 13002,

        [ErrorMessage("mix byte obj and word object. ")]
        E13003 = 13003,

        [ErrorMessage("not support this assembler version.")]
        E13005 = 13005,

        [ErrorMessage("voice format error: scale too big")]
        E13006 = 13006,

        [ErrorMessage("overrun ROM size. exceed {0}")]
        E13007 = 13007,

        [ErrorMessage("undefined memory: '{0}'")]
        E13008 = 13008,

        [ErrorMessage("run out of {0}. {1}")]
        E13009 = 13009,

        [ErrorMessage("use undefine symbol '{0}'")]
        E13010 = 13010,

        [ErrorMessage("invalid segment '{0}'")]
        E13011 = 13011,

        [ErrorMessage("memory overlay {0}")]
        E13012 = 13012,

        [ErrorMessage("duplicate symbol:{0}")]
        E13013 = 13013,

        [ErrorMessage("script error {0} {1}")]
        E13014 = 13014,

        [ErrorMessage("Ic body not match {0} file")]
        E13015 = 13015,

        [ErrorMessage("can not open config block file.")]
        E13016 = 13016,

        /// <summary>
        /// Three placeholders, filled in order by the first, second and third format arguments.
        /// </summary>
        [ErrorMessage("specify ROM address {0} out of range. the definition of segment '{1}' is {2}")]
        E13017 = 13017,

        [ErrorMessage("voice encoding error, scale bit not match at address {0}. check previous 'ORGALIGN' command and software version of Voice_Encoder / VALNEBEX.")]
        E13018 = 13018,

        [ErrorMessage("not supported instruction.")]
        E13019 = 13019,

        [ErrorMessage("current version of installed NYASM is too old. please use {0} or later.")]
        E13020 = 13020,

        [ErrorMessage("Illegal address. bit 4,5 must be b'11'")]
        E13022 = 13022,

        [ErrorMessage("Not support '$' expression. use label instead.")]
        E13023 = 13023,

        [ErrorMessage("Main function not found.")]
        E13024 = 13024,
        #endregion LINK_ERROR

        #region WARNING
        /// <summary>
        /// WarningStart is a boundary marker with no attribute. Every E member is below it and
        /// every W member above it, up to InfoStart.
        /// </summary>
        WarningStart = 20000,

        [ErrorMessage("relative addressing mode cross segment.")]
        W20001 = 20001,

        [ErrorMessage("unknown pragma.")]
        W20002 = 20002,

        [ErrorMessage("using external symbol in this instruction maybe cause cross page jump.")]
        W20007 = 20007,

        [ErrorMessage("deprecated list option {0}")]
        W20008 = 20008,

        [ErrorMessage("use 'ORG' inside macro will cause error when the macro expanding more than twice.")]
        W20009 = 20009,

        [ErrorMessage("don't declare extern symbol in macro")]
        W20010 = 20010,

        [ErrorMessage("undefine symbol in macro.")]
        W20011 = 20011,

        /// <summary>
        /// Three placeholders here: {0} and {1} sit back to back around '=', and {2} sits inside
        /// the parentheses.
        /// </summary>
        [ErrorMessage("opernad{0}={1} exceeds the max value ({2} bits). truncated from MSB")]
        W20017 = 20017,

        [ErrorMessage("don't use 'exitm' in loop.")]
        W20019 = 20019,

        [ErrorMessage("local statement outside macro.")]
        W20020 = 20020,

        [ErrorMessage("use eeprom_write_timeout instead of eeprom_write. thank you.")]
        W20021 = 20021,

        [ErrorMessage("Reset vector should defined before reset label.")]
        W20022 = 20022,

        [ErrorMessage("Unknown optimize flag '--opt {0}'. please check the version of NYASM and VALNEBEX.")]
        W20023 = 20023,

        [ErrorMessage("Not found external file. {0}")]
        W20024 = 20024,

        [ErrorMessage("Load external file {0} with error.")]
        W20025 = 20025,

        [ErrorMessage("Call stack too deep. {0}")]
        W20026 = 20026,

        #region NY8A_SYMBOLS
        /// <summary>
        /// These nested blocks stay inside the warning range, above 32767 but below InfoStart.
        /// </summary>
        [ErrorMessage("{0} bit [9:8] is not set, and the value is unknown.")]
        W32771 = 32771,
        #endregion
        #region M86_8bit_SYMBOLS
        /// <summary>
        /// Two placeholders: {0} first and {1} in the parentheses.
        /// </summary>
        [ErrorMessage("perand {0} accesses the partial implemented SFR({1})")]
        W32776 = 32776,
        #endregion M86_8bit_SYMBOLS
        #region NY8B062D_SYMBOLS
        [ErrorMessage("JMP/CALL at {0} is forbidden")]
        W32790 = 32790,
        #endregion
        #region SYS_BIT
        [ErrorMessage("LVR is off. It may result in IC failure if supply voltage falls below IC operating voltage.")]
        W32797 = 32797,

        [ErrorMessage("the address of JMP instruction is invalid.")]
        W32798 = 32798,

        [ErrorMessage("Read the write-only register will get an unknown value.")]
        W32799 = 32799,

        [ErrorMessage("When adjusting the OSCCAL register, increase the LVR slightly.")]
        W32800 = 32800,

        [ErrorMessage("The DAA instruction must be immediately after ADD related instruction, or the result may be incorrect.")]
        W32801 = 32801,

        [ErrorMessage("overrun the program ROM size (instruction jumps across the program ROM boundary) ( from page {0} to address {1} )")]
        W32802 = 32802,

        /// <summary>
        /// Three placeholders, filled in order as {0}, {1} and {2}.
        /// </summary>
        [ErrorMessage("operand {0}={1} points out of the implemented SRAM size ({2})")]
        W32803 = 32803,

        [ErrorMessage("operand try to access the unimplemented SFR({0})")]
        W32804 = 32804,
        
        [ErrorMessage("try to read the write-only SFR({0})")]
        W32810 = 32810,

        [ErrorMessage("try to write the read-only SFR({0})")]
        W32811 = 32811,

        /// <summary>
        /// This text is only a short fragment with no placeholder.
        /// </summary>
        [ErrorMessage("in macro")]
        W32812 = 32812,


        /// <summary>
        /// W32814 below is a separate code whose text asks for one NOP instead of two.
        /// </summary>
        [ErrorMessage("Two NOP should be added after SLEEP or standby instruction to avoid undesired execution of instruction during wake-up process.")]
        W32813 = 32813,

        [ErrorMessage("A NOP should be added after SLEEP or standby instruction to avoid undesired execution of instruction during wake-up process.")]
        W32814 = 32814,
        #endregion

        #endregion

        #region INFO
        /// <summary>
        /// InfoStart has no attribute and marks the start of the information range. The only member
        /// above it is I65537.
        /// </summary>
        InfoStart = 65536,
        /// <summary>
        /// This is the single information code. Its text has no placeholder, so GetMessage returns
        /// it ready to show.
        /// </summary>
        [ErrorMessage("Note: It needs to be cautious to use OPMD to divide the clock frequency. Please refer to AP-Note 34 for details.")]
        I65537 = 65537,
        #endregion
    }
}
