/*
 * A null-object option field behind one shared Instance. Its getters return empty text,
 * TextStyle.None and NullResult.Instance, and its setters discard their arguments, so callers can
 * use it wherever a field is expected without checking for null.
 */
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.OptionFields.Misc
{
    internal class NullOptionField : IOptionField
    {
        public static NullOptionField Instance = new NullOptionField();

        #region IOptionField Members

        /// <summary>
        /// Display is the only member that keeps a value. As an auto-property it stores whatever is
        /// assigned, and because Instance is shared, every user sees an assignment.
        /// </summary>
        public DP Display { get; set; }

        public string GetId()
        {
            return "";
        }

        public string GetName()
        {
            return string.Empty;
        }

        public TextStyle GetStyle()
        {
            return TextStyle.None;
        }

        public void SetName(string name)
        {
        }
        public void SetOrder(int index)
        {
        }

        public void SetIdPrefix(string name)
        {
        }

        public void SetNamePrefix(string name)
        {
        }

        #endregion
        #region IOptionField Members


        public IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            return NullResult.Instance;
        }

        #endregion

        #region IOptionField Members


        public string GetNamePrefix()
        {
            return string.Empty;
        }

        #endregion
    }
}
