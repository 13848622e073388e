/*
 * Builds on CollectionText_NY3XB by registering its own StepTableType and ItemType label trees
 * after base(), replacing any base entries for those two enum types. The step-table tree sets two
 * indexer labels and a LOCAL_COLLECTION whose per-culture XML holds OKY1 and OKY2 elements; the
 * en-US text repeats those labels.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection
{
    /// <summary>
    /// Also the base for IxbeZo, which takes these step-table and item labels unchanged.
    /// </summary>
    internal class CollectionText_NY4BB : CollectionText_NY3XB
    {
        public CollectionText_NY4BB()
            : base()
        {
            // Registration runs after base(), so these entries win over any that the NY3XB
            // constructor stored under the same keys. A subclass constructor that runs later can
            // override them in the same way.
            this.Collection[typeof(StepTableType)] = new TextTree_StepTableType();
            this.Collection[typeof(ItemType)] = new TextTree_ItemType();
        }

        private class TextTree_StepTableType : TextTree<StepTableType>
        {
            public TextTree_StepTableType()
            {
                LOCAL_COLLECTION = new Quaneno.Globalization.MessageCollection(new Dictionary<string, string>
                {
                    {"en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1 Step Table</OKY1><OKY2>OKY2 Step Table</OKY2></LangSettings>"},
                    {"zh-CN", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1 语音表格</OKY1><OKY2>OKY2 语音表格</OKY2></LangSettings>"},
                    {"zh-TW", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1 語音表格</OKY1><OKY2>OKY2 語音表格</OKY2></LangSettings>"}
                });
                this[StepTableType.OKY1] = "OKY1 Step Table";
                this[StepTableType.OKY2] = "OKY2 Step Table";
            }
        }

        private class TextTree_ItemType : TextTree<ItemType>
        {
            public TextTree_ItemType()
            {
                // Both item labels shown here are inherited by IxbeZo.
                this[ItemType.SentenceSeq] = "Level-Sequential";
                this[ItemType.Reset] = "OKY Reset On/Off";
            }
        }
    }
}
