/*
 * Holds the named-pipe address prefix to which a channel name is appended.
 */
namespace Quaneno.QCode.WCFService.Model
{
    class NamePipeAddress
    {
        public const string QCodeAddress = "net.pipe://localhost/Q_Code_";
    }
}
