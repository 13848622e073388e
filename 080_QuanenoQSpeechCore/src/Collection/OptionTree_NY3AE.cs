/*
 * Takes every NY3 AB entry through the base constructor, which runs first, then assigns ICBody
 * again with nine bodies.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;

    using Quaneno.Core;

    internal class OptionTree_NY3AE : OptionTree_NY3AB
    {
        public OptionTree_NY3AE()
        {
            // Keeps NY3P016J and adds the E1-suffixed name.
            this[ItemType.ICBody] = new object[]
            {
                ICBody.NY3P005J,
                ICBody.NY3P010J,
                ICBody.NY3P016C,
                ICBody.NY3P016J,
                ICBody.NY3A003E,
                ICBody.NY3A006E,
                ICBody.NY3A006E1,
                ICBody.NY3A009E,
                ICBody.NY3A012E
            };
        }
    }
}
