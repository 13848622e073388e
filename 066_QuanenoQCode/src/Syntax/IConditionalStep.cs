namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 条件ｓｔｅｐ
    /// </summary>
    interface IConditionalStep : IStep
    {
        /// <summary>
        /// 条件表达式
        /// </summary>
        IExpression Expression { get; }

        /// <summary>
        /// 条件为true时应该跳转的路径
        /// </summary>
        IKeywordToken TruePath { get; }

    }
}
