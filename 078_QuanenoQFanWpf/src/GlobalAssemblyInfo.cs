using System;

internal class GlobalAssemblyInfo
{
	public const string Major = "3";

	public const string Minor = "30";

    public const string QuanenoBuild = "230223";
    
    public const string QuanenoRevision = "00";

	public const string PeriodOfUse = "Unlimit";

	public const string MainVersion = "3.30";

	public const string FullVersion = "3.30.00.1579";

	public const string Product = "Q-Fan";

	public const string Description = "Quaneno Integrated Development Environment.";

	public const string Company = "Quaneno Technology Co., Ltd.";

	public const string QuanenoProductName = "Q-Fan 3.30";
}
