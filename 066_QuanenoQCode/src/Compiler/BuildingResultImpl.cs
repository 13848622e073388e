using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Result of one build as a chip compiler fills it in: the messages, the result code, the ROM
    /// sizes and the extra results by their interface type.
    /// </summary>
    internal class BuildingResultImpl : IBuildingResult
    {
        private readonly Dictionary<Type, IExtraResult> extraResults = new Dictionary<Type, IExtraResult>();

        public readonly List<QCodeMessage> Msgs = new List<QCodeMessage>();

        public BuildingResultImpl()
        {
        }

        /// <summary>
        /// Starts from the result code and the messages of the parse; its user RAM contexts become
        /// the RAM context result.
        /// </summary>
        public BuildingResultImpl(ParsingResult result)
        {
            this.Result = result.Result;
            this.Msgs.AddRange(result.Msgs);
            if (result.UserRamContexts.Any())
            {
                var ram = new RamContextBuildingResult();
                foreach (var context in result.UserRamContexts)
                {
                    ram.AddContext(context.Key, context.Value);
                }
                this.Inject(typeof(IRamContextBuildingResult), ram);
            }
        }

        /// <summary>
        /// Intermediate files to delete once the build is over.
        /// </summary>
        public readonly List<string> garbageFiles = new List<string>();

        public CompileResultCode Result { get; set; }

        public string ClientName { get; set; }

        public int ProgramRomSizeInWord { get; set; }

        public int MaxProgramRomSizeInWord { get; set; }

        public int DataRomSizeInWord { get; set; }

        public int MaxRomSizeInWord { get; set; }

        /// <summary>
        /// Definitions (name and value) the build hands to the assembler for the check list.
        /// </summary>
        public Dictionary<string, string> CheckListDefinitions { get; } = new Dictionary<string, string>();

        public IEnumerable<QCodeMessage> Messages
        {
            get { return this.Msgs; }
        }

        public void AddMessage(QCodeMessage message)
        {
            this.Msgs.Add(message);
        }

        /// <summary>
        /// Sets the extra result given for an interface type; a second one for the same type
        /// replaces the first.
        /// </summary>
        public void Inject(Type type, IExtraResult result)
        {
            this.extraResults[type] = result;
        }

        public T GetExtraResult<T>() where T : IExtraResult
        {
            IExtraResult result;
            if (this.extraResults.TryGetValue(typeof(T), out result))
            {
                return (T)result;
            }
            return this.extraResults.Values.OfType<T>().FirstOrDefault();
        }

        public IEnumerable<IExtraResult> ExtraResults
        {
            get { return this.extraResults.Values; }
        }
    }
}
