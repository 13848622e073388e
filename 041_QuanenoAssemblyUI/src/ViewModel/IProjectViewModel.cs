/*
 * Operations for updating the project view model: refreshing its list, per-file status by index,
 * the executing flag, status text and the IC body.
 */
using Quaneno.Assembly.UI.Core;
using Quaneno.Core;

namespace Quaneno.Assembly.UI.ViewModel;

internal interface IProjectViewModel
{
    void UpdateViewModelList();

    void AllFileError();

    void SetAbortFile(int index);

    void SetExecuting(bool executing);

    void InitFileStatus();

    InputFile GetInputFileViewModel(int index);

    void SetStatus(string text);

    void SetIcBody(MaskRomId body);
}
