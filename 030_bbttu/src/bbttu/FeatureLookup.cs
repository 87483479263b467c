namespace bbttu
{
	/// <summary>
	/// Finds a feature (an interface) that a provider or one of its children implements; null when
	/// none does.
	/// </summary>
	internal interface zqvrq
	{
		TInterface sljuu<TInterface>() where TInterface : class;
	}
}
