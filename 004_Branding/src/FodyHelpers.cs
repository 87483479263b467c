/// <summary>
/// Define enumeration contracts: an iterable returns an iterator that advances with MoveNext, reads
/// values through typed or object Current, and is disposable.
/// </summary>
internal interface IIterable<T> : IEnumerableBase
{
	IIterator<T> GetEnumerator();
}

internal interface IIterator<T> : IEnumeratorBase, IDisposal
{
	new T Current();
}

internal interface IEnumeratorBase
{
	bool MoveNext();

	object Current();

	void Reset();
}

internal interface IEnumerableBase
{
	IEnumeratorBase GetEnumeratorUntyped();
}

internal interface IDisposal
{
	void Dispose();
}
