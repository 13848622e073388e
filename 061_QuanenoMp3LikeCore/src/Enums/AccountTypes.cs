/*
 * Account kinds; Agents is zero, so it is the default value.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    public enum AccountTypes
    {
        Agents,
        EndUser,
        Quaneno
    }
}
