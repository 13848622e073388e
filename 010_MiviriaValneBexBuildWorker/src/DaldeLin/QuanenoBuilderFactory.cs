namespace Miviria.ValneBex.BuildWorker.DaldeLin
{
    /// <summary>
    /// QuanenoBuilder工厂
    /// </summary>
    public static class QuanenoBuilderFactory
    {
        /// <summary>
        /// 得到相应的编译器
        /// </summary>
        /// <param name="buildJob"></param>
        /// <param name="messageLogger"></param>
        /// <returns></returns>
        public static IDaldeLin CreateBuilder(BuildJob buildJob, ILogger messageLogger)
        {
            // Picks the build flow from the lower-cased BodyName. Missing or empty names give
            // null, so callers must check for null.
            string bodyName;
            if (!buildJob.Properties.TryGetValue("BodyName", out bodyName))
            {
                return null;
            }
            if (string.IsNullOrEmpty(bodyName))
            {
                return null;
            }
            bodyName = bodyName.ToLower();
            // "teltenix" is tested before "nxp", so a name that contains both gets the linker flow;
            // any other name falls back to Ny4578BuildFlow.
            if (bodyName.Contains("teltenix"))
            {
                return new QuanenoLinkerBuildFlow(buildJob, messageLogger);
            }
            if(bodyName.Contains("nxp"))
            {
                return new NxpBuildFlow(buildJob, messageLogger);
            }
            return new Ny4578BuildFlow(buildJob, messageLogger);
        }
    }
}
