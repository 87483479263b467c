/// <summary>
/// Creates a descriptor with fixed identifying values, including the targeted .NET range.
/// </summary>
internal static class ProductInfo
{
	public static bbttu.ComponentDescriptor Create()
	{
		return new bbttu.ComponentDescriptor(bbttu.wtsdr.hmauk, "Terminal.Control", 8044, "R6.1", ".NET 4.6-4.8", bbttu.jgiuu.xhkfm);
	}
}
