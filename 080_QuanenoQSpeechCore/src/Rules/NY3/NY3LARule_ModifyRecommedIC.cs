
/*
 * Takes a project but ignores it; Excuse has an empty body.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_ModifyRecommedIC:IRule
    {
        public NY3LARule_ModifyRecommedIC(QSpeechProject project) { }
        public void Excuse()
        {          
        }
    }
}
