/*
 * Control event code that is always placed on channel 0; only its time is supplied.
 */
namespace Quaneno.Md2FileConverter
{
    class EndEventCode : ControlEventCode
    {
        internal EndEventCode(long time) : base(0 ,time) { }
    }
}
