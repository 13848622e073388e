namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// Kind code of the PWM output duty, given as a number in place of the RAM page that the
    /// operand form passes (pages run up to 6, "no page").
    /// </summary>
    internal enum PowerFoldBackType
    {
        Duty = 7,
        Percent = 8
    }

    /// <summary>
    /// Time code of the PWM output when no time in milliseconds is given: Normal (no time) or
    /// Loop (run until stopped).
    /// </summary>
    internal enum PowerFoldBackTimeType
    {
        Normal = 0,
        Loop = 0xFFFF
    }
}
