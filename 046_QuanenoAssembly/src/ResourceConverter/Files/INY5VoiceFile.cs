/*
 * Voice file variant exposing two scale tables, ScaleD and ScaleND.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
  interface INY5VoiceFile : IVoiceFile
  {
    IScale ScaleD { get; }
    IScale ScaleND { get; }
  }
}
