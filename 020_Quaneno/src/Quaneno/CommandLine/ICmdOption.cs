namespace Quaneno.CommandLine
{
    /// <summary>
    /// Command line option interface
    /// </summary>
    public interface ICmdOption
    {
        /// <summary>
        /// The long option name (withou '--')
        /// </summary>
        string LongName { get; }

        /// <summary>
        /// The short option name (without '-')
        /// </summary>
        char ShortName { get; }

        /// <summary>
        /// The Option description
        /// </summary>
        string Description { get; }
     
        /// <summary>
        /// The Option argument type description, for example: for option -r <filename>, return "<filename>"
        /// </summary>
        string ArgTypeDescription { get; }

        /// <summary>
        /// The command motapped to this option.
        /// </summary>
        IClCommand Cmd { get; }
    
        /// <summary>
        /// Has short option
        /// </summary>
        bool HasShortName { get; }

    }

    /// <summary>
    /// Command line command interface
    /// </summary>
    public interface IClCommand
    {
        /// <summary>
        /// Excute the comamnd
        /// </summary>
        /// <param name="arg"></param>
        void Excute(string arg);

        /// <summary>
        /// If the command need the extra argument 
        /// </summary>
        /// <returns></returns>
        bool NeedExtraArg();
    }
}
