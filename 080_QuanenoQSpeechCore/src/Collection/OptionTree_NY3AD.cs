/*
 * Builds the NY3 AD table from every NY3 AC entry, which the base constructor sets first, then
 * assigns ICBody again with seven bodies.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;

    using Quaneno.Core;

    internal class OptionTree_NY3AD : OptionTree_NY3AC
    {
        public OptionTree_NY3AD()            
        {
            // Three shared NY3P bodies, then NY3A003D and NY3A006D, each followed by its
            // D1-suffixed name.
            this[ItemType.ICBody] = new object[]
                                      {
                                          ICBody.NY3P005J,
                                          ICBody.NY3P010J,
                                          ICBody.NY3P016C,
                                          ICBody.NY3A003D,
                                          ICBody.NY3A003D1,
                                          ICBody.NY3A006D,
                                          ICBody.NY3A006D1
                                      };
        }       
    }
}
