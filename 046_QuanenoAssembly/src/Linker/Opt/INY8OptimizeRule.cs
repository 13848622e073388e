/*
 * One optimization rule run over a linked list of intermediate code, with a logger.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Opt
{
#pragma warning disable IDE1006 //アクセス修飾子とメンバー名
  interface INY8OptimizeRule
    {
      int Optimize(LinkedList<IntermediateCode> iCodeList , IOptimizeLogger log);
    }
}
