using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_ICBodyChanged : AbstractRule<ICBody> {
        public NY3ACRule_ICBodyChanged(QSpeechProject project) :
            base(project) {
        }

        public override void Excuse() {
            // ROM size comes first because the per-section and total ROM checks below depend on
            // it.
            Project.Chip.RomSize = NY3ACRule.ROMS.GetROMSize(Value, true);

            // PWM AntiNoise 옵션값 재설정(주파수가 다를 수 있으므로...)
            NY3ACRule.OPTION_PWMAntiNoiseRule(Project);

            if (Factory.OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN0, out var pin)) {
                // output Signal  // Buzzer_PWM2Mode_A 사용여부 수정
                NY3ACRule.OutputTypeRule(pin, Value);
            }

            // 음성파일 조건(IC 변경에 따른 음성파일 승인오류 조건검사)
            foreach (var section in Project.VoiceSection.Items.Where(item => File.Exists(item.Path.Value))) {
                Project.CalculateVoiceRomSize(section);
            }

            Project.CaculateTotalRomSize();
        }        
    }
}
