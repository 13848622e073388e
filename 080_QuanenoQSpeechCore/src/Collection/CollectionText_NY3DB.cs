/*
 * Extends CollectionText_NY3XB with three label trees, for InternalFeedbackType, StepTableType and
 * PinType. Each replaces any base entry of the same enum type, because the assignment through the
 * Collection indexer runs after base(). Each tree fills its labels through its own indexer, and
 * the step-table tree also sets LOCAL_COLLECTION to per-culture XML. CollectionText_NY3PD builds
 * on this class and keeps its PinType tree.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection
{
    internal class CollectionText_NY3DB : CollectionText_NY3XB
    {
        public CollectionText_NY3DB()
            : base()
        {
            this.Collection[typeof(InternalFeedbackType)] = new TextTree_InternalFeedBackType();
            this.Collection[typeof(StepTableType)] = new TextTree_StepTableType();
            this.Collection[typeof(PinType)] = new TextTree_PinType();
        }

        private class TextTree_StepTableType : TextTree<StepTableType>
        {
            public TextTree_StepTableType()
            {
                // Each culture's XML holds an OKY1 and an OKY2 element, named like the two enum
                // members labeled below, and the en-US text equals those labels.
                LOCAL_COLLECTION = new Quaneno.Globalization.MessageCollection(new Dictionary<string, string>
                {
                    {"en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO1, IO2, IO3 Step Table</OKY1><OKY2>OKY2, IO1, IO2, IO3 Step Table</OKY2></LangSettings>"},
                    {"zh-CN", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO1, IO2, IO3 语音表格</OKY1><OKY2>OKY2, IO1, IO2, IO3 语音表格</OKY2></LangSettings>"},
                    {"zh-TW", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO1, IO2, IO3 語音表格</OKY1><OKY2>OKY2, IO1, IO2, IO3 語音表格</OKY2></LangSettings>"}
                });
                this[StepTableType.OKY1] = "OKY1, IO1, IO2, IO3 Step Table";
                this[StepTableType.OKY2] = "OKY2, IO1, IO2, IO3 Step Table";
            }
        }

        private class TextTree_PinType : TextTree<PinType>
        {
            public TextTree_PinType()
            {
                this[PinType.OKY1] = "OKY1/O5";
                this[PinType.OKY2] = "OKY2/O4";
            }
        }

        /// <summary>
        /// This tree covers only OKY1To1; NY3PD swaps in its own tree that adds an IO2To1 label.
        /// </summary>
        private class TextTree_InternalFeedBackType : TextTree<InternalFeedbackType>
        {
            public TextTree_InternalFeedBackType()
            {
                this[InternalFeedbackType.OKY1To1] = "OKY1 Internal Feedback To OKY1";
            }
        }
    }
}
