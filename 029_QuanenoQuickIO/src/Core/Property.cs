/*
 * Plain data holder pairing a task string with a duration string.
 */
using Quaneno.Core;

namespace Quaneno.Quick_IO.Core
{
  public class Property
  {
    public string Task { get; set; }
    public string Duration { get; set; }
  }
}
