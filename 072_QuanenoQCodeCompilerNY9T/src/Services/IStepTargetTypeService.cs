namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// types for call-stack information.
    /// </summary>
    enum StepTargetType
    {
        /// <summary>
        /// Default value, used when a name matches none of the kinds below.
        /// </summary>
        Unknown = 0,

        ActionMarkState = 1,

        /// <summary>
        /// internal pattern data(not label).
        /// </summary>
        Asm = 2,

        InputState = 3,

        Label = 4,


        Macro = 5,

        OutputState = 6,

        PathBg = 7,

        PathFg = 8,

        Sentence = 9,

        Subroutine = 10,
    }

    /// <summary>
    /// storing target types of step statement.
    /// </summary>
    interface IStepTargetTypeService
    {
        /// <summary>
        /// Tells which kind of element a step statement's target name refers to.
        /// </summary>
        StepTargetType GetTargetType(string name);
    }
}
