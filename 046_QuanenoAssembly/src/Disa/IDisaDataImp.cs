/*
 * Internal disassembly data that can also format one parameter by index.
 */
namespace Quaneno.Assembly.Disa
{
    internal interface IDisaDataImp : IDisaData
    {
        string FormatParam(int idx);
    }
}
