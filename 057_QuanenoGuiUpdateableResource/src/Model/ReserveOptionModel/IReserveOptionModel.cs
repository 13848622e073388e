namespace Quaneno.Gui.UpdateableResource.Model.ReserveOptionModel
{
    /// <summary>
    /// The editable model of one reserve option of the project.
    /// </summary>
    public interface IReserveOptionModel
    {
    }
}
