namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Condition of the melody control loops: true while a melody plays, as StepConditionalMelody.
    /// </summary>
    class StepConditionalMelodyCtrl : StepConditionalMelody
    {
    }
}
