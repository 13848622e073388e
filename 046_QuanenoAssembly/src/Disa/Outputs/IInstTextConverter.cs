/*
 * Turns one disassembled line into text and reports definitions used.
 */
namespace Quaneno.Assembly.Disa.Outputs
{
    internal interface IInstTextConverter
    {
        string SingleLineToText(IDisaDataImp data);

        string GetUsedDefinition();
    }
}
