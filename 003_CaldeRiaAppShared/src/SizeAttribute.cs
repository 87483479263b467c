using System;

[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
[Marker]
internal sealed class SizeAttribute : Attribute
{
    public readonly int Size;

    public SizeAttribute(int size)
    {
        Size = size;
    }
}
