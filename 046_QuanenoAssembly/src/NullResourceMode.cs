/*
 * Identity resource mode: both directions return the text unchanged. It is ResourceMode.Instance's
 * initial value.
 */
namespace Quaneno.Assembly
{
    internal class NullResourceMode : IResourceMode
    {
        public string InvertReplace(string text)
        {
            return text;
        }

        public string Replace(string text)
        {
            return text;
        }
    }
}
