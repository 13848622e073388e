namespace Quaneno.Assembly.Linker
{
    /// <summary>
    /// Linker error identifiers; the summary texts are format strings whose numbered placeholders
    /// are filled in order.
    /// </summary>
    public enum LinkErrorId
    {
        /// <summary>
        /// Undefined external type {0} is specified
        /// </summary>
        E0001 = 1,

        /// <summary>
        /// Undefined external symbol {0} is specified
        /// </summary>
        E0002 = 2,

        /// <summary>
        /// The types of {0} are inconsistent
        /// </summary>
        E0003 = 3,

        /// <summary>
        /// The length of file {0} is different at address = {1:X8}
        /// </summary>
        E0004 = 4,

        /// <summary>
        /// There are common public symbols between files {0} and {1}
        /// </summary>
        E0005 = 5,

        /// <summary>
        /// The destination of function {0} exceeded 1MB @{ 1: X8}, please reassign start vector table #{2}
        /// </summary>
        E0006 = 6,

        /// <summary>
        /// There are 2 symbols with the same value that cannot be assigned 2 start vector table, so please reassign address with symredo
        /// </summary>
        E0007 = 7,

        /// <summary>
        /// Exceeded the maximum number not allocated. Please use symredo to reassign addresses
        /// </summary>
        E0008 = 8,

        /// <summary>
        /// Since there is no calling method, I gave up assigning to start vector table #{0}
        /// </summary>
        E0009 = 9,

        /// <summary>
        /// 2 Functions cann be assigned to the start vector table #{0}, since the first function exceeds 1MB
        /// </summary>
        E0010 = 10,

        /// <summary>
        /// Function group {0} can not be resolved by start vector table, reassigning with symredo
        /// </summary>
        E0011 = 11,

        /// <summary>
        /// Since there are no object modules to assign to the start vector table #{0}, I gave up allocating.
        /// </summary>
        E0012 = 12,
        /// <summary>
        /// Codes without descriptions; their values stay fixed.
        /// </summary>
        E0013 = 13,
        E0014 = 14,
        E0015 = 15,
        E0016 = 16,
    }
}
