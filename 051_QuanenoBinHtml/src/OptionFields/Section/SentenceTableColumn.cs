/*
 * Labels a row with a tag letter and a three-digit section number, choosing the letter by
 * SectionType from the tags given to the constructor.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class SentenceTableColumn : TableColumn
    {
        private readonly DigiType _digiType;
        private readonly char[] _tags;
        public SentenceTableColumn(DigiType digiType, params char[] tags)
        {
            _digiType = digiType;
            _tags = tags;
        }

        protected override IResult GetOption(IGetOptionable target)
        {
            var sectionIndex = target.GetOption(OptionItem.SectionNo);
            var sectionType = target.GetOption(OptionItem.SectionType);
            // The nested result reads both section results only when its text or value is asked
            // for, and it hands them to CombineResult.
            return new OptionResult(sectionIndex, sectionType, _digiType, _tags);
        }
        private class OptionResult : CombineResult
        {
            private readonly IResult _sectIndex;
            private readonly IResult _sectType;
            private readonly DigiType _digiType;
            private readonly char[] _tags;

            public OptionResult(IResult sectIndex, IResult sectType, DigiType digiType, char[] tags) : base(new[] { sectIndex, sectType })
            {
                _sectIndex = sectIndex;
                _sectType = sectType;
                _digiType = digiType;
                _tags = tags;
            }

            public override string GetText()
            {
                char tag = 'V';
                int type = _sectType.GetValue();
                // SectionType indexes _tags, and 'V' is used when the type is past the end. Tags
                // 'V','M' with type 1 and section 10 give "M00A" in hex or "M010" in decimal.
                if (type < _tags.Length)
                {
                    tag = _tags[type];
                }              

                return _digiType == DigiType.Decimal ? string.Format("{0}{1:D3}", tag, _sectIndex.GetValue()) : string.Format("{0}{1:X3}", tag, _sectIndex.GetValue());
            }

            /// <summary>
            /// The value is the section number, not the type.
            /// </summary>
            public override int GetValue()
            {
                return _sectIndex.GetValue();
            }
        }
    }
}
