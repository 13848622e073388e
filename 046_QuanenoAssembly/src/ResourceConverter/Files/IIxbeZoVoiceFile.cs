/*
 * Voice file variant that exposes a single scale table.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
  interface IIxbeZoVoiceFile : IVoiceFile
  {
    IScale Scale { get; }
  }
}
