/*
 * Turns sound-localization settings into named assignments for generated code. The SoundLoc
 * entry's value is the text "Enable" from nameof. Enable is passed as the third argument of the
 * SoundLoc and SoundLoc_MIC entries, and MIC, default 3, is written with ToString.
 */
namespace Quaneno.QCode.Wpf.Command.SoundLocalization.CodeGenerator
{
    class SoundLocalizationCodegen
    {
        public bool Enable { get; set; }
        public int MIC { get; set; } = 3;

        public string AMP_Contorl_Pin { get; set; }

        public string AMP_ActiveLevel { get; set; }

        public VariableAssignStatementContent[] Generate()
        {
            return new VariableAssignStatementContent[] {
                new VariableAssignStatementContent("SoundLoc", nameof(Enable),Enable),
                new VariableAssignStatementContent("SoundLoc_Amp_Pin", AMP_Contorl_Pin),
                new VariableAssignStatementContent("SoundLoc_Amp_Shutdown_Control", AMP_ActiveLevel),
                new VariableAssignStatementContent("SoundLoc_MIC",MIC.ToString(),Enable)
            };
        }
    }
}
