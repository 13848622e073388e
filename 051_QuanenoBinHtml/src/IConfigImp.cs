/*
 * A configuration extended with a DocType value.
 */
namespace Quaneno.Bin.Html
{
    interface IConfigImp : IConfig
    {
        DocType DocType { get;}
    }
}
