/*
 * Lists three mode values, AD, SR and ADSR, as a plain enum.
 */
namespace Quaneno.Md2FileConverter
{
    enum ADSRMode
    {
        AD,
        SR,
        ADSR
    }
}
