namespace Quaneno.Bin.UpdateableResource.Data.Option.Reserve
{
    /// <summary>
    /// A reserve option of the project; the build writes its data only when it is enabled.
    /// </summary>
    public interface IReserveOption
    {
        bool IsEnable { get; }
    }
}
