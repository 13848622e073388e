namespace AutoUpdate.Enum
{
    /// <summary>
    /// How often the updater checks at start-up (Profile.ConvertUpdateTimeToString gives the days).
    /// </summary>
    public enum UpdateType
    {
        Startup,
        Weekly,
        Monthly,
        Never
    }
}
