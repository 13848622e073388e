/*
 * One displayable option field, with a name, id, order, prefixes, style and DP slot.
 */
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html
{
    interface IOptionField
    {
        DP Display { get; set; }
        string GetName();
        string GetId();
        void SetName(string name);

        void SetOrder(int index);
        void SetIdPrefix(string name);
        void SetNamePrefix(string name);

        TextStyle GetStyle();
        /// <summary>
        /// Reads this field's value from the target and the wrapped bin file.
        /// </summary>
        IResult GetOption(IGetOptionable target, IBinFileWrap binfile);
    }
}
