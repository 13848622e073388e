/*
 * Plain record of one custom option: its key name, bit width, integer value and text.
 */
namespace Quaneno.Bin.Html
{
    public class CustomOptionData
    {
        public string KeyName;

        public int ValueBitWidth;

        public int ValueInt;

        public string ValueText;
    }
}
