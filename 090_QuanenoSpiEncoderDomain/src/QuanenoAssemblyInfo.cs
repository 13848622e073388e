namespace Quaneno.SpiEncoder.Domain {
	internal class QuanenoAssemblyInfo {
		public const string Company = "Quaneno Technology Co., Ltd.";
		public const string Description = "Quaneno SPI_Encoder domain API";
		public const string Product = "Quaneno SPI_Encoder";
		public const string Title = "Quaneno SPI_Encoder";
		public const string QuanenoProductName = "Quaneno SPI_Encoder 2.14";

		public const string QuanenoProductVersion = "2.14.00.1994";
		public const string AssemblyVersion = "2.14.00.1994";
	}
}
