namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 一元操作符
	/// </summary>
	public enum UnaryOperatorType
	{
		/// <summary>
		/// 空
		/// </summary>
		None = 0,
	    
        /// <summary>
        /// 非
        /// </summary>
	    Not = 1,
		
        /// <summary>
        /// 负
        /// </summary>
		Subtract = 2,
		
        /// <summary>
        /// 正
        /// </summary>
		Add = 3,
		
        /// <summary>
        /// 自加
        /// </summary>
		Increment = 4,
		
        /// <summary>
        /// 自减
        /// </summary>
		Decrement = 5,
		
        /// <summary>
        /// 后置自加
        /// </summary>
		PostIncrement = 6,
		
        /// <summary>
        /// 后置自减
        /// </summary>
		PostDecrement = 7,
		
        /// <summary>
        /// 逻辑非
        /// </summary>
		BooleanNot = 8,
	}
}
