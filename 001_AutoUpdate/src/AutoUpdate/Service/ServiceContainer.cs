namespace AutoUpdate.Service
{
    /// <summary>
    /// The services the updater works with.
    /// </summary>
    internal class ServiceContainer
    {
        public ILogger Log { get; set; }
        public FtpRequest FtpResuest { get; set; }
        public ThreadSafeNetEnvironmentService NetworkEnvironment { get; set; }
        public GuiService GuiService { get; set; }
    }
}
