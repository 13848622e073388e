/*
 * Tri-state setting. The default is NOT_SET (0), which is distinct from ENABLE (1) and DISABLE
 * (2).
 */
namespace Quaneno.QCode
{
	enum VoiceFileNoiseFilter
	{
		NOT_SET = 0,

		ENABLE,

		DISABLE
	}
}
