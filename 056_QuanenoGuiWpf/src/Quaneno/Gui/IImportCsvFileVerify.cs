/*
 * Contract with one method taking a list of CsvSignal values and returning a bool.
 */
using System.Collections.Generic;

namespace Quaneno.Gui
{
    public interface IImportCsvFileVerify
    {
        bool Execute(List<CsvSignal> csvSignals);
    }
}
