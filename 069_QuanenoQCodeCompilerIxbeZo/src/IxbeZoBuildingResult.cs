/*
 * Build result that adds a list of compiler messages and a list of extra text messages to the
 * shared building result base.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    class IxbeZoBuildingResult : BuildingResultImpl
    {
        public List<QCodeMessage> CompileMessages = new List<QCodeMessage>();
        public List<String> ExtraMessages = new List<String>();
    }
}
