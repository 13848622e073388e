namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// Message numbers of the syntax errors the scanner and the parser report. The numbers are
    /// the keys of the message resource, shared with the section checks.
    /// </summary>
    public enum ParserErrorCodes
    {
        ERROR_SYNTAX = 1,
        ERROR_INVALID_EXPRESSION = 2,
        ERROR_VALUE_EXPECTED = 3,
        ERROR_ASSIGN_EXPECTED = 4,
        ERROR_FILE_PATH_EXPECTED = 6,
        ERROR_INVALID_FILE_ARGUMENT = 7,
        ERROR_OPEN_CURLY_BRACE_EXPECTED = 8,
        ERROR_CLOSE_CURLY_BRACE_EXPECTED = 9,
        ERROR_TABLE_EMPTY = 10,
        ERROR_TABLE_VALUE_EXPECTED = 11,
        ERROR_INVALID_MATRIX_VALUE = 13,
        ERROR_TIMES_EXPECTED = 14,
        ERROR_PATH_LABEL = 15,
        ERROR_INVALID_LABEL_NAME = 17,
        ERROR_INVALID_VARIABLE_NAME = 18,
        ERROR_OPTION_NAME_UNKNOWN = 19,
    }
}
