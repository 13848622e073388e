/*
 * Adds label trees for PinType, ItemType and StepTableType to CollectionText_NY3XB. They are
 * registered after base(), so each one overrides a base entry of the same type. The step-table
 * tree pairs a single OKY1 label with a LOCAL_COLLECTION whose per-culture XML holds one OKY1
 * element.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection
{
    internal class CollectionText_NY3LA : CollectionText_NY3XB
    {
        public CollectionText_NY3LA()
            : base()
        {
            this.Collection[typeof(PinType)] = new TextTree_PinType();
            this.Collection[typeof(ItemType)] = new TextTree_ItemType();
            this.Collection[typeof(StepTableType)] = new TextTree_StepTableType();
        }

        private class TextTree_StepTableType : TextTree<StepTableType>
        {
            public TextTree_StepTableType()
            {
                // As in the sibling step-table trees, the XML element name OKY1 matches the enum
                // member, and the en-US text is the same string the indexer sets below.
                LOCAL_COLLECTION = new Quaneno.Globalization.MessageCollection(new Dictionary<string, string>
                {
                    {"en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY, IO3, IO4 Step Table</OKY1></LangSettings>"},
                    {"zh-CN", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY, IO3, IO4 语音表格</OKY1></LangSettings>"},
                    {"zh-TW", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY, IO3, IO4 語音表格</OKY1></LangSettings>"}
                });
                this[StepTableType.OKY1] = "OKY, IO3, IO4 Step Table";
            }
        }

        private class TextTree_PinType : TextTree<PinType>
        {
            public TextTree_PinType()
            {
                // Besides OKY1, this pin tree also labels the plain outputs O1 and O2.
                this[PinType.OKY1] = "OKY/O5";
                this[PinType.O1] = "O1";
                this[PinType.O2] = "O2";
            }
        }

        /// <summary>
        /// Unlike NY4BB's item tree, this one labels PWMToggle, PWMToggleKey and Toggle instead of
        /// SentenceSeq and Reset.
        /// </summary>
        private class TextTree_ItemType : TextTree<ItemType>
        {
            public TextTree_ItemType()
            {
                this[ItemType.PWMToggle] = "PWM On/Off";
                this[ItemType.PWMToggleKey] = "On/Off Key";
                this[ItemType.Toggle] = "Toggle On/Off (OKY)";
            }
        }
    }
}
