/*
 * Answers whether a section is supported by the target mask ROM given at construction, by passing
 * both to SectionIdUtility.SupportsBody.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax.Transform;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class SectionSupportSetting : ISectionSupportSetting
    {
        IMaskRom body;
        public SectionSupportSetting(IMaskRom targetBody)
        {
            body = targetBody;
        }
        #region ISectionSupportSetting メンバー

        public bool Support(SectionId section)
        {
            return SectionIdUtility.SupportsBody(section, body);
        }

        #endregion
    }
}
