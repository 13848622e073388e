/*
 * Builds display numbers for sections. A model's runtime type picks a SectionType, and the type
 * picks a letter prefix that is put in front of the index. Indices below 100 are zero-padded to
 * three digits.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Model;

namespace Quaneno.Gui.UpdateableResource.Utils
{
    internal class SectionUtility
    {
        public static string SectionNumber(int? index, ISectionModel model)
        {
            var type = GetSectionType(model);
            return SectionNumber(index, type);
        }

        public static string SectionNumber(int? index, SectionType type)
        {
            // Types with no prefix, including UnKnow, get an empty string.
            return type switch
            {
                SectionType.Audio => AudioNumber(index),
                SectionType.Midi => MidiNumber(index),
                SectionType.Action => ActionNumber(index),
                SectionType.Cvr => CvrNumber(index),
                SectionType.UserDefined => UserDefinedNumber(index),
                SectionType.LedStrip => LedStripNumber(index),
                _ => string.Empty
            };
        }

        public static SectionType GetSectionType(ISectionModel sectionModel)
        {
            // A null model, or a model of any other type, falls through to UnKnow, so the model
            // overload then returns an empty string.
            return sectionModel switch
            {
                AudioModel _ => SectionType.Audio,
                MidiModel _ => SectionType.Midi,
                ActionModel _ => SectionType.Action,
                CvrModel _ => SectionType.Cvr,
                UserDefinedModel _ => SectionType.UserDefined,
                LedStripModel _ => SectionType.LedStrip,
                _ => SectionType.UnKnow,
            };
        }
        
        public static string AudioNumber(int? index)
        {
            // Index 7 gives V007 and 150 gives V150. A null index fails the comparison, so the
            // result is just the prefix, V.
            return index < 100 ? $"V{index:D3}" : $"V{index}";
        }
        
        public static string ActionNumber(int? index)
        {
            // Follows the same rule with prefix A, so 42 gives A042.
            return index < 100 ? $"A{index:D3}" : $"A{index}";
        }
        
        public static string CvrNumber(int? index)
        {
            // The prefix here is three letters, so index 5 gives CVR005.
            return index < 100 ? $"CVR{index:D3}" : $"CVR{index}";
        }
        
        public static string MidiNumber(int? index)
        {
            return index < 100 ? $"M{index:D3}" : $"M{index}";
        }
        
        public static string UserDefinedNumber(int? index)
        {
            return index < 100 ? $"R{index:D3}" : $"R{index}";
        }
        
        public static string LedStripNumber(int? index)
        {
            // A negative index also passes the comparison, so -5 gives L-005.
            return index < 100 ? $"L{index:D3}" : $"L{index}";
        }
    }
}
