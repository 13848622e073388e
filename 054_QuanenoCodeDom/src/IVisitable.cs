namespace Quaneno.CodeDom
{
	/// <summary>
	/// 可被访问器访问的对象
	/// </summary>
	/// <typeparam name="T">访问器类型</typeparam>
	public interface IVisitable<T>
	{
		/// <summary>
		/// 接受访问器
		/// </summary>
		/// <param name="visitor"></param>
		/// <returns></returns>
		object Accept(T visitor);
	}
}
