/*
 * Derives from CollectionText_NY3DB rather than NY3XB, so the NY3DB constructor runs first and its
 * PinType labels (OKY1/O5, OKY2/O4) stay in effect. This constructor then replaces NY3DB's
 * InternalFeedbackType and StepTableType trees with its own and registers an ItemType tree. The
 * private nested classes share names with those in NY3DB but are separate types, each visible only
 * inside its own outer class.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection
{
    internal class CollectionText_NY3PD : CollectionText_NY3DB
    {
        public CollectionText_NY3PD()
            : base()
        {
            this.Collection[typeof(InternalFeedbackType)] = new TextTree_InternalFeedBackType();
            this.Collection[typeof(StepTableType)] = new TextTree_StepTableType();
            this.Collection[typeof(ItemType)] = new TextTree_ItemType();
        }

        private class TextTree_StepTableType : TextTree<StepTableType>
        {
            public TextTree_StepTableType()
            {
                LOCAL_COLLECTION = new Quaneno.Globalization.MessageCollection(new Dictionary<string, string>
                {
                    {"en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO2 Step Table</OKY1><OKY2>OKY2, IO2 Step Table</OKY2></LangSettings>"},
                    {"zh-CN", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO2 语音表格</OKY1><OKY2>OKY2, IO2 语音表格</OKY2></LangSettings>"},
                    {"zh-TW", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1, IO2 語音表格</OKY1><OKY2>OKY2, IO2 語音表格</OKY2></LangSettings>"}
                });
                this[StepTableType.OKY1] = "OKY1, IO2 Step Table";
                this[StepTableType.OKY2] = "OKY2, IO2 Step Table";
            }
        }

        /// <summary>
        /// Repeats NY3DB's OKY1To1 label and adds IO2To1; the base tree is private, so this tree is
        /// declared in full instead of extending it.
        /// </summary>
        private class TextTree_InternalFeedBackType : TextTree<InternalFeedbackType>
        {
            public TextTree_InternalFeedBackType()
            {
                this[InternalFeedbackType.OKY1To1] = "OKY1 Internal Feedback To OKY1";
                this[InternalFeedbackType.IO2To1] = "IO2 Internal Feedback To OKY1 (N/A for FDB)";
            }
        }

        /// <summary>
        /// The "(N/A for FDB)" note is part of the OneWire label text itself.
        /// </summary>
        private class TextTree_ItemType : TextTree<ItemType>
        {
            public TextTree_ItemType()
            {
                this[ItemType.LVRVoltage] = "LVR Voltage";
                this[ItemType.OneWire] = "One-Wire(N/A for FDB)";
            }
        }
    }
}
