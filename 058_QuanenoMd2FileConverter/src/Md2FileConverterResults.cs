/*
 * A conversion's outcome; Success, listed first, is the default value.
 */
namespace Quaneno.Md2FileConverter
{
    public enum Md2FileConverterResults
    {
        Success,
        Error,
        Warning
    }
}
