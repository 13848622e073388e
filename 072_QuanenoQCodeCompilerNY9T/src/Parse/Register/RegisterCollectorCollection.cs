/*
 * Gathers register groups from a fixed set of collectors, which the constructor fills with just a
 * SubroutineRegisterCollector. Collect runs the collectors in the order they were added and joins
 * their groups into one list.
 */
namespace Quaneno.QCode.Compiler.NY9T.Parse.Register
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 蒐集器。
    /// </summary>
    /// <remarks>
    /// 此物件會調用所有的註冊蒐集器，並將蒐集之資訊整理。
    /// </remarks>
    class RegisterCollectorCollection
    {
        #region constructors

        /// <summary>
        /// 初始化不依賴任何物件的蒐集器。
        /// </summary>
        public RegisterCollectorCollection()
        {
            this.collectors.Add(new Collectors.SubroutineRegisterCollector());
        }

        #endregion

        #region methods

        public IEnumerable<RegisterGroupNY9T> Collect(IServiceProvider provider)
        {
            List<RegisterGroupNY9T> registerGroups = new List<RegisterGroupNY9T>();

            foreach (var collector in this.collectors)
            {
                // Every collector gets the same provider. The groups stay in collector order and
                // are neither merged nor deduplicated.
                registerGroups.AddRange(collector.Collect(provider));
            }

            return registerGroups;
        }

        #endregion

        #region data

        private List<IRegisterCollector> collectors = new List<IRegisterCollector>();

        #endregion
    }
}
