/*
 * Single callback contract that receives each new progress value as an integer.
 */
namespace Quaneno.QFan.Wpf.ViewModel.Percentage {
    public interface IProgressHandler{
        void ProgressChange(int progress);
    }
}
