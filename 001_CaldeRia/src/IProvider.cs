/// <summary>
/// Generic contract that returns an instance of a reference type.
/// </summary>
internal interface IProvider<T> where T : class {
	T GetInstance();
}
