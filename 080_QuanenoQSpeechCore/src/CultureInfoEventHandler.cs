/*
 * Standard sender-plus-arguments event signature carrying a CultureInfoEventArgs payload.
 */
namespace Quaneno.QSpeech.Core
{
    public delegate void CultureInfoEventHandler(object sender, CultureInfoEventArgs e);
}
