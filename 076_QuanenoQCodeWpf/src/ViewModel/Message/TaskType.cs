/*
 * Lists the four kinds of task entries, valued 0 to 3 implicitly.
 */
namespace Quaneno.QCode.Wpf.ViewModel.Message
{
    public enum TaskType
    {
        Error,
        Warning,
        Message,
        Comment
    }
}
