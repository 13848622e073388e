/*
 * Kinds of output slice; slices start as PwmData.
 */
namespace Quaneno.Action.ActionConverter
{
    public enum PwmOutputSliceType
    {
        PwmData,
        EndState,
        Information
    }
}
