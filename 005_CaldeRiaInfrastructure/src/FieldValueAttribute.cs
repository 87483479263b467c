/*
 * Marks a field with one integer, which can be read back through the public Value field.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
[bb]
internal sealed class FieldValueAttribute : Attribute {
    public readonly int Value;

    public FieldValueAttribute(int value) {
        Value = value;
    }
}
