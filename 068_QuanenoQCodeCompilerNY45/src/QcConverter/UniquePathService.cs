/*
 * Generates path names of the form "P_PathAdded_N" that no existing foreground or background path
 * already uses.
 */
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;
using System;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class UniquePathService : IUniqueQCodePathService
    {
        private IServiceProvider provider;
        /// <summary>
        /// The counter is kept across calls, so later names continue from the last number tried
        /// instead of restarting at 0.
        /// </summary>
        private int current = 0;

        public UniquePathService(IServiceProvider provider)
        {
            this.provider = provider;
        }

        #region IUniqueQCodePathService Members

        public string GetUniquePathName()
        {
            var service = provider.GetService<IPathService>();

            string path = string.Empty;
            // Skips numbers that existing paths already use. For example, if P_PathAdded_0 exists,
            // the first call returns P_PathAdded_1 and leaves current at 2.
            do
            {
                path = string.Format("P_PathAdded_{0}", current++);
            } while (service.ContainsFgPath(path) || service.ContainsBgPath(path));

            return path;
        }

        #endregion
    }
}
