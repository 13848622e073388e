/*
 * Voice file variant exposing a single scale table, ScaleND.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
  interface INY7VoiceFile : IVoiceFile
  {
    IScale ScaleND { get; }
  }
}
