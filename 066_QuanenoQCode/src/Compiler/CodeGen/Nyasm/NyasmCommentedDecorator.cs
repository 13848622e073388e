namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Commented decorator. This decorator adds the comment at the end of the target.
    /// </summary>
    class NyasmCommentedDecorator : INyasmElement
    {
        /// <summary>
        /// The comment text is kept as given; NyasmCommentDecoratorFormatter writes it after a tab
        /// and ";" with no space added.
        /// </summary>
        public NyasmCommentedDecorator(INyasmElement target, string comment)
        {
            Target = target;
            Comment = comment;
        }

        public INyasmElement Target { get; private set; }

        public string Comment { get; private set; }
    }
}
