/*
 * Shared Arial fonts in three sizes, created once as static fields so every form can reuse the
 * same Font objects.
 */
using System.Drawing;

namespace Quaneno.QSound.Service
{
    //全局属性服务类？先暂时放置字体供全局方便使用。
    class PropertyService
    {
        public static readonly Font RegularFont = new Font("Arial", 9f, FontStyle.Regular);
        public static readonly Font BoldFont = new Font("Arial", 9f, FontStyle.Bold);
        public static readonly Font BoldFont2 = new Font("Arial", 12f, FontStyle.Bold);
        public static readonly Font BoldBigFont = new Font("Arial", 28f, FontStyle.Regular);
    }
}
