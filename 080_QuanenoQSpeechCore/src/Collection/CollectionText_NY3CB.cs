/*
 * Builds on CollectionText_NY3XB by registering its own StepTableType and PinType label trees
 * after base() has run. Each tree therefore replaces any entry the base constructor placed under
 * the same enum type. The step-table tree also sets LOCAL_COLLECTION to per-culture XML text.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection
{
    internal class CollectionText_NY3CB : CollectionText_NY3XB
    {
        public CollectionText_NY3CB()
            : base()
        {
            this.Collection[typeof(StepTableType)] = new TextTree_StepTableType();
            this.Collection[typeof(PinType)] = new TextTree_PinType();
        }

        private class TextTree_StepTableType : TextTree<StepTableType>
        {
            public TextTree_StepTableType()
            {
                // The XML element name OKY1 matches the enum member labeled below, and the en-US
                // text repeats that label, while zh-CN and zh-TW hold Chinese text.
                LOCAL_COLLECTION = new Quaneno.Globalization.MessageCollection(new Dictionary<string, string>
                {
                    {"en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY, IO1, IO2 Step Table</OKY1></LangSettings>"},
                    {"zh-CN", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY, IO1, IO2 语音表格</OKY1></LangSettings>"},
                    {"zh-TW", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY, IO1, IO2 語音表格</OKY1></LangSettings>"}
                });
                this[StepTableType.OKY1] = "OKY, IO1, IO2 Step Table";
            }
        }

        private class TextTree_PinType : TextTree<PinType>
        {
            public TextTree_PinType()
            {
                // This tree labels only OKY1.
                this[PinType.OKY1] = "OKY/O3";
            }
        }
    }
}
