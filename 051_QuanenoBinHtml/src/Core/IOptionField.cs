/*
 * One displayable option field: its identity, naming, order and style, plus reading its value from
 * a target within a bin file.
 */
using Quaneno.Bin.Html.Core.Xmls;
namespace Quaneno.Bin.Html.Core
{
    interface IOptionField
    {
        DP Display
        {
            get;
            set;

        }


        string GetId();
        string GetName();
        TextStyle GetStyle();
        void SetName(string name);
        void SetOrder(int index);
        void SetIdPrefix(string name);
        void SetNamePrefix(string name);

        IResult GetOption(IGetOptionable target, IBinFileWarp binfile);


    }
}
