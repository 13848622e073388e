using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Explorer
{
    /// <summary>
    /// 用户代码浏览器:通过浏览QCode的相关信息
    /// </summary>
    public interface IUserCodeExplorer
    {
        /// <summary>
        /// 获取信息
        /// </summary>
        /// <exception cref="System.ArgumentException">不正确的UserInfoType</exception>
        IUserCodeInfo Retrieve(Tree tree, System.Type userInfoType);
    }
}
