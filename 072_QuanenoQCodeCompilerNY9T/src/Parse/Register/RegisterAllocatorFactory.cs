/*
 * Builds the register allocator with one page context per page: two pages, unless the body is one
 * of three ids that get only page 0.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using System;
using BodyId = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY9T.Parse.Register
{
  internal static class RegisterAllocatorFactory
  {
    public static IRegisterAllocator GetAllocator(QCodeProgram prog)
    {
      PageRegisterContext[] bgmFd = null;

      int subInflation = 0;

      if (prog.Option.IsOptionSet(OptionId.SUB_MX00))
      {
        // Example: with SUB_MX00 set and Random 16 or more, page 0's second value is 25; below 16
        // it is 24; without the option it stays 23.
        if (prog.Option.Random >= 16) subInflation = 2;
        else subInflation = 1;
      }

      if (prog.Option.Body.Id == BodyId.SPR_24F000 || prog.Option.Body.Id == BodyId.SPR_24F003 || prog.Option.Body.Id == BodyId.FAC_60F001)
      {
        bgmFd = new[]{ 
          new PageRegisterContext(0,23 + subInflation,63,48,63),
        };
      }
      else
      {
        bgmFd = new[]{ 
          new PageRegisterContext(0,23 + subInflation,63,48,63),
          new PageRegisterContext(1,16,63,48,63),
        };
      }

      return new NY9TRegisterAllocator(bgmFd);
    }
  }
}
