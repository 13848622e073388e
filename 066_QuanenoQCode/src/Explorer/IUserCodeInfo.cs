namespace Quaneno.QCode.Explorer
{
    /// <summary>
    /// Information that an explorer retrieves from the user's script.
    /// </summary>
    public interface IUserCodeInfo
    {
    }
}
