/*
 * Named module that exposes the list of its sections.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.MemMap
{
  public interface IModule
  {
    string Name { get; }

    IList<ModuleSection> GetSections();
  }
}
