/*
 * Linker message sinks that share one interface. ErrorCollect formats each coded message through
 * the message service, stores it and forwards it to the MapResult. It holds messages tied to ROM
 * addresses until ResolveSourceLocation converts them. BufferedErrorCollect keeps raw codes and
 * arguments and replays them into another sink with CopyTo. FilterErrorCollect drops codes listed
 * in the config's DisableWarning before passing the rest on, and NullErrorCollect discards
 * everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Linker.MemMap;
using Quaneno.Assembly.Service;

namespace Quaneno.Assembly.Linker.Core
{
    internal class BufferedErrorCollect : ILinkerErrorCollect
    {
        readonly List<Tuple<MessageCode, string[]>> msgs = new List<Tuple<MessageCode, string[]>>();
        readonly List<RomLocationMessage> msgs2 = new List<RomLocationMessage>();

        /// <summary>
        /// Counts every buffered message whatever its code, unlike ErrorCollect, which counts only
        /// codes below 20000.
        /// </summary>
        public bool HasError => msgs.Count > 0 || msgs2.Count > 0;

        public void AddError(MessageCode id, params string[] objs)
        {
            msgs.Add(new Tuple<MessageCode, string[]>(id, objs));
        }
        
        public void AddError(RomLocationMessage msg)
        {
            msgs2.Add(msg);
        }

        /// <summary>
        /// Coded messages are replayed first, then located ones, each group in insertion order. The
        /// buffers are left intact after copying.
        /// </summary>
        public void CopyTo(ILinkerErrorCollect ec)
        {
            foreach(var tu in msgs)
            {
                ec.AddError(tu.Item1, tu.Item2);
            }

            foreach(var lo in msgs2)
            {
                ec.AddError(lo);
            }
        }

        /// <summary>
        /// Buffered messages cannot be listed or resolved here; they have to be copied into another
        /// sink first.
        /// </summary>
        IList<LinkerMessage> ILinkerErrorCollect.GetErrors()
        {
            throw new NotSupportedException();
        }

        void ILinkerErrorCollect.ResolveSourceLocation(ILineNumberResolver resolver)
        {
            throw new NotSupportedException();
        }
    }

    internal class ErrorCollect : ILinkerErrorCollect
    {
        readonly IErrorMessageService msgService;
        readonly List<LinkerMessage> msgs = new List<LinkerMessage>();
        readonly List<RomLocationMessage> msgs_with_loc = new List<RomLocationMessage>();
        readonly MapResult linkerResult;

        internal ErrorCollect(MapResult linkerResult, IErrorMessageService service)
        {
            this.linkerResult = linkerResult;
            this.msgService = service;
        }
        
        /// <summary>
        /// Set only by the private AddError, and only for codes below 20000: 19999 sets it, 20000
        /// does not.
        /// </summary>
        public bool HasError { get; private set; }
        public void AddError(RomLocationMessage msg)
        {
            msgs_with_loc.Add(msg);
        }
        
        public void AddError(MessageCode id, params string[] objs)
        {
            var msg = new LinkerMessage(id, msgService.GetTextFromMessageCode(id, objs));

            AddError(msg);
        }

        public IList<LinkerMessage> GetErrors()
        {
            return msgs;
        }

        /// <summary>
        /// Located messages reach GetErrors and the map result only through this call, and a null
        /// resolver leaves them pending. The pending list is not cleared, so a second call appends
        /// converted copies again.
        /// </summary>
        public void ResolveSourceLocation(ILineNumberResolver resolver)
        {
            if (resolver == null)
            {
                return;
            }

            foreach(var msgl in msgs_with_loc)
            {
                var msg = msgl.ConvertToLinkMessage(resolver, msgService);
                AddError(msg);
            }
        }

        void AddError(LinkerMessage msg)
        {
            msgs.Add(msg);
            linkerResult.AddError(msg);

            // The |= keeps the flag set once any qualifying message has arrived.
            HasError |= (int)msg.Id < 20000;
        }
    }

    internal class FilterErrorCollect : ILinkerErrorCollect
    {
        private LinkerConfig config;
        private ILinkerErrorCollect target;

        public FilterErrorCollect(ILinkerErrorCollect target, LinkerConfig config)
        {
            this.target = target;
            this.config = config;
        }

        public bool HasError => target.HasError;
        
        public void AddError(RomLocationMessage msg)
        {
            // Matching is by numeric code, so any listed code is dropped, whether it is a warning
            // or an error.
            if (config.DisableWarning.Contains((int)msg.ErrorCode))
            {
                return;
            }

            target.AddError(msg);
        }

        public void AddError(MessageCode id, params string[] objs)
        {
            if (config.DisableWarning.Contains((int)id))
            {
                return;
            }

            target.AddError(id, objs);
        }

        public IList<LinkerMessage> GetErrors()
        {
            return target.GetErrors();
        }

        public void ResolveSourceLocation(ILineNumberResolver resolver)
        {
            target.ResolveSourceLocation(resolver);
        }

    }


    internal class NullErrorCollect : ILinkerErrorCollect
    {
        /// <summary>
        /// Nothing in this class assigns it, so it stays false.
        /// </summary>
        public bool HasError { get; private set; }
        public void AddError(RomLocationMessage msg)
        {
            
        }

        public void AddError(MessageCode id, params string[] objs)
        {

        }

        public IList<LinkerMessage> GetErrors()
        {
            // Returns a new empty array on each call.
            return new LinkerMessage[0];
        }

        public void ResolveSourceLocation(ILineNumberResolver resolver)
        {
           
        }

       
    }


}
