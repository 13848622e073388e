/*
 * Holds small data types used around layout: the outcome of one allocation attempt, a call tree
 * for NY8 chips, and a message tied to a ROM offset whose source location is found only when it is
 * converted.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.ObjData;
using Quaneno.Assembly.Linker.Core.Segments;
using Quaneno.Core;
using Quaneno.Assembly.Linker.Core.Mem;
using System.Runtime.CompilerServices;

namespace Quaneno.Assembly.Linker.Core
{
    /// <summary>
    /// Success with Start is a found address; a failure carries Start and how far the request
    /// overran.
    /// </summary>
    internal struct MemoryAllocateResult
    {
        public int ExceedSize;
        public int Start;
        public bool Success;

        public static MemoryAllocateResult Exceed(int start, int exceed)
        {
            return new MemoryAllocateResult() { Success = false, Start = start, ExceedSize = exceed };
        }
        
        public static MemoryAllocateResult Found(int start)
        {
            return new MemoryAllocateResult() { Success = true, Start = start };
        }

        /// <summary>
        /// Builds exactly the same value as Exceed; nothing in the result marks the page case.
        /// </summary>
        public static MemoryAllocateResult ExceedPage(int start, int exceed)
        {
            return Exceed(start, exceed);
        }
    }

    /// <summary>
    /// Main and Interrupt are the roots of two call trees, and SharedFunction lists function names
    /// as strings.
    /// </summary>
    internal class NY8CallGraph
    {
        public NY8CallGraphNode Main;
        public NY8CallGraphNode Interrupt;
        public List<string> SharedFunction;
    }

    internal class NY8CallGraphNode
    {
        public string Name;
        public int MaxLevel;
        public readonly List<NY8CallGraphNode> Callee = new List<NY8CallGraphNode>();
    }

    internal class RomLocationMessage
    {
        public MessageCode ErrorCode;
        private string[] _args;
        private int _romOffset;

        public RomLocationMessage(int romOffset,MessageCode code,params string[] args)
        {
            _romOffset = romOffset;
            ErrorCode = code;
            _args = args;
        }

        /// <summary>
        /// The text comes from the message service with the stored arguments, and the location
        /// comes from mapping the stored ROM offset through the resolver.
        /// </summary>
        public LinkerMessage ConvertToLinkMessage(ILineNumberResolver resolver, Service.IErrorMessageService service)
        {
            string message = service.GetTextFromMessageCode(ErrorCode, _args);
            ITextLocation loc = resolver.GetLineNumberFromRomAddr(_romOffset);
            var msg = new LinkerMessage(ErrorCode, message);
            msg.Location = loc;
            return msg;
        }
    }
}
