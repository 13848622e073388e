/*
 * Column that labels each sentence step with a one-letter section tag and a three-digit section
 * index. The tags are passed in at construction and picked by section type. A private combined
 * result builds the label on demand and also keeps both raw values.
 */
using System.Diagnostics;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.Localisation;
using Quaneno.Bin.Html.Core.OptionFields.Spi;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class SentenceTableColumn : TableColumn
    {
        private readonly DigiType _digiType;
        private readonly char[] _tags;

        private class OptionResult : CombineResult
        {
            private readonly IResult _sectIndex;
            private readonly IResult _sectType;
            private readonly DigiType _digiType;
            private readonly char[] _tags;

            /// <summary>
            /// Both child results go to the base, so the raw text is the index raw text, a comma,
            /// then the type raw text.
            /// </summary>
            public OptionResult(IResult sectIndex, IResult sectType, DigiType digiType, char[] tags) : base(sectIndex, sectType)
            {
                _sectIndex = sectIndex;
                _sectType = sectType;
                _digiType = digiType;
                _tags = tags;
            }

            public override string GetText()
            {
                char prefix = 'V';
                int type = _sectType.GetValue();

                // Section types beyond the tag list are traced as errors and fall back to 'V'.
                if (type >= _tags.Length)
                {
                    Trace.TraceError(string.Format("unknown section type in sentence, value={0}", type));
                }
                else
                {
                    prefix = _tags[type];
                }

                // Example: with tags 'V' and 'M', type 1 and index 26, Dig mode gives "M026" and
                // any other mode gives "M01A".
                if (_digiType == DigiType.Dig)
                {
                    return string.Format("{0}{1:D3}", prefix, _sectIndex.GetValue());
                }
                
                return string.Format("{0}{1:X3}", prefix, _sectIndex.GetValue());

            }

            /// <summary>
            /// The value is the section index, not the type.
            /// </summary>
            public override int GetValue()
            {
                return _sectIndex.GetValue();
            }
        }        

        public SentenceTableColumn(DigiType digiType,params char[] tags)
        {
            _digiType = digiType;
            _tags = tags;
        }

        protected override IResult GetOption(IGetOptionable target)
        {
            var sectionIndex = target.GetOption(OptionItem.SP_SectionIndex);
            var sectionType = target.GetOption(OptionItem.SP_SectionType);

            return new OptionResult(sectionIndex, sectionType, _digiType, _tags);
        }

    }
}
