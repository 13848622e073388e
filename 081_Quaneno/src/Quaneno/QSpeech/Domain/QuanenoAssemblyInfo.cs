using System.Reflection;

namespace Quaneno.QSpeech.Domain
{
    internal class QuanenoAssemblyInfo
    {
        /// <summary>
        /// Assembly version
        /// </summary>
        public const string AssemblyVersion = "4.31.00.2923";

        /// <summary>
        /// Company
        /// </summary>
        public const string Company = "Quaneno Technology Co., Ltd.";

        /// <summary>
        /// Description
        /// </summary>
        public const string Description = "Quaneno Q-Speech domain API";

        /// <summary>
        /// Quaneno product name
        /// </summary>
        public const string QuanenoProductName = "Quaneno Q-Speech 4.31";

        /// <summary>
        /// Quaneno product version
        /// </summary>
        public const string QuanenoProductVersion = "4.31.00.2923";

        /// <summary>
        /// Product
        /// </summary>
        public const string Product = "Quaneno Q-Speech";

        /// <summary>
        /// Title
        /// </summary>
        public const string Title = "Quaneno Q-Speech";
    }
}
