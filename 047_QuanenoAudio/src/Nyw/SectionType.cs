namespace Quaneno.Audio.Nyw
{
    #region SectionType
	public enum SectionType : int
	{
		/// <summary>
		/// Voice = 0 and Mute = 1.
		/// </summary>
		Voice = 0,
		Mute = 1,
		/// <summary>
		/// Another name of Mute.
		/// </summary>
		Silence = Mute,
	}
    #endregion
}
