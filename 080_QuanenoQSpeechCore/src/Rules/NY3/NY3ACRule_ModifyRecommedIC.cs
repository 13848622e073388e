/*
 * Asks the shared NY3B rule to update the recommended chip from the chip list's keys, using the
 * NY3 ROM size lookup; when that call returns false, the ROM size of every voice section is
 * recalculated.
 */
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_ModifyRecommedIC : IRule {
        protected QSpeechProject Project { get; }

        public NY3ACRule_ModifyRecommedIC(QSpeechProject project) {
            Project = project;
        }

         public void Excuse() {
            if (!GlobalRule_NY3B.ModifyRecommedIC(Project.Chip, Project.Chip.List.Keys.ToList(), NY3ACRule.ROMS.GetROMSize)) {
               foreach (var item in Project.VoiceSection.Items) { 
                  NY3ACRule.CalculateRomSize(Project, item);
               }        
            }
         }
      }
   }
