namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    /// <summary>
    /// Walks the program model of the VALRATRA compiler: a path visits its steps, and the steps that
    /// hold other steps (decorators, conditionals, collections, repeat sets and loops) pass the
    /// visitor on to them in their own Accept. Subclasses override what they look at.
    /// </summary>
    internal class NY7ModelWalker : QCodeModelWalker
    {
    }
}
