/*
 * Carries the revision number as a compile-time string constant.
 */
namespace Quaneno.Audio.Decode.NX1.Properties {
    /// <summary>
    /// revision
    /// </summary>
	internal class SVN_Revision
	{
		public const string Revision = "58";
	}
}
