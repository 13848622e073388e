/*
 * Extends CollectionText_NY3XB with StepTableType, PinType and InternalFeedbackType label trees.
 * Each is registered after base(), so it overrides any base entry for that enum type. The pin and
 * feedback labels match NY3PD's effective ones, except that the IO2To1 text here has no "(N/A for
 * FDB)" note. Because this class inherits from NY3XB directly rather than NY3DB, every tree is
 * declared locally.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection
{
    internal class CollectionText_NY3PE : CollectionText_NY3XB
    {
        public CollectionText_NY3PE()
            : base()
        {
            this.Collection[typeof(StepTableType)] = new TextTree_StepTableType();
            this.Collection[typeof(PinType)] = new TextTree_PinType();
            this.Collection[typeof(InternalFeedbackType)] = new TextTree_InternalFeedBackType();
        }

        private class TextTree_StepTableType : TextTree<StepTableType>
        {
            public TextTree_StepTableType()
            {
                // The per-culture XML holds both OKY1 and OKY2 elements, with the same text as the
                // NY3PD step-table tree.
                LOCAL_COLLECTION = new Quaneno.Globalization.MessageCollection(new Dictionary<string, string>
                {
                    {"en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO2 Step Table</OKY1><OKY2>OKY2, IO2 Step Table</OKY2></LangSettings>"},
                    {"zh-CN", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO2 语音表格</OKY1><OKY2>OKY2, IO2 语音表格</OKY2></LangSettings>"},
                    {"zh-TW", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO2 語音表格</OKY1><OKY2>OKY2, IO2 語音表格</OKY2></LangSettings>"}
                });
                this[StepTableType.OKY1] = "OKY, IO2 Step Table";
            }
        }

        private class TextTree_PinType : TextTree<PinType>
        {
            public TextTree_PinType()
            {
                // These are the same two pin labels that NY3DB sets.
                this[PinType.OKY1] = "OKY1/O5";
                this[PinType.OKY2] = "OKY2/O4";
            }
        }

        private class TextTree_InternalFeedBackType : TextTree<InternalFeedbackType>
        {
            public TextTree_InternalFeedBackType()
            {
                this[InternalFeedbackType.OKY1To1] = "OKY1 Internal Feedback To OKY1";
                this[InternalFeedbackType.IO2To1] = "IO2 Internal Feedback To OKY1";
            }
        }
    }
}
