using System;
using System.Reflection;

/// <summary>
/// Carries an ordering value for the method it is applied to.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
[MarkerAttribute2]
internal sealed class OrderAttribute : Attribute
{
	/// <summary>
	/// The ordering value.
	/// </summary>
	public readonly int Order;

	/// <summary>
	/// Initializes a new instance of the <see cref="OrderAttribute"/> class.
	/// </summary>
	/// <param name="order">The ordering value.</param>
	public OrderAttribute(int order)
	{
		this.Order = order;
	}
}

/// <summary>
/// Static type helpers.
/// </summary>
internal static class TypeHelpers
{
	private const int ModifierPointer = 0;
	private const int ModifierByRef = 1;
	private const int ModifierArray = 2;

	/// <summary>
	/// <see cref="T:System.Object"/> type instance.
	/// </summary>
	public static readonly Type ObjectType = typeof(object);
	/// <summary>
	/// <see cref="T:System.ValueType"/> type instance.
	/// </summary>
	public static readonly Type ValueBaseType = typeof(ValueType);
	/// <summary>
	/// <see cref="T:System.Enum"/> type instance.
	/// </summary>
	public static readonly Type EnumBaseType = typeof(Enum);
	/// <summary>
	/// "<see cref="T:System.Nullable&lt;&gt;"/>" type instance.
	/// </summary>
	public static readonly Type NullableDefinition = typeof(Nullable<>);
	/// <summary>
	/// "<see cref="T:void"/>" type instance.
	/// </summary>
	public static readonly Type VoidType = typeof(void);
	/// <summary>
	/// The assembly containing this type.
	/// </summary>
	public static readonly Assembly CurrentAssembly = typeof(TypeHelpers).Assembly;

	/// <summary>
	/// Checks whether the type represents any kind of nullable.
	/// </summary>
	/// <param name="type">The type to be checked.</param>
	/// <returns>Returns true if the type is one of the Nullable types.</returns>
	public static bool IsNullableType(Type type)
	{
		// Excludes the open Nullable<> definition itself, so only a closed Nullable<T> counts.
		return
			type.IsGenericType &&
			!type.IsGenericTypeDefinition &&
			type.GetGenericTypeDefinition() == NullableDefinition
		;
	}

	/// <summary>
	/// Gets the most inner element of a type in case of multi-composite type.
	/// </summary>
	/// <param name="type">The type to be checked.</param>
	/// <returns>Returns the type itself if it is single composition, or the most inner element of the type in case of multi-composite type.</returns>
	public static Type GetRootElementType(Type type)
	{
		// Peels every array, by-ref and pointer layer: int[][]* gives int.
		for (; type.HasElementType; type = type.GetElementType())
		{
		}
		return type;
	}

	/// <summary>
	/// Gets top element of a type.
	/// </summary>
	/// <param name="type">The type to be checked.</param>
	/// <returns>Returns the type itself if it is an array or has no element type, otherwise its GetElementType().</returns>
	public static Type GetElementTypeUnlessArray(Type type)
	{
		// Only an outer by-ref or pointer layer is removed, and only one: int*& gives int*, and
		// int[] is returned unchanged.
		if (type.HasElementType && !type.IsArray)
		{
			type = type.GetElementType();
		}
		return type;
	}

	/// <summary>
	/// Parses the type and gets its structure/definition.
	/// </summary>
	/// <param name="type">The type to be parsed.</param>
	/// <returns>Return a stack of the structure definition.</returns>
	public static System.Collections.Generic.Stack<IntPair> GetTypeModifiers(Type type)
	{
		// Walks from the outermost layer inward, so the innermost modifier ends on top of the
		// stack. For int[]* the pointer is pushed first and the array last, giving the same order
		// as ParseTypeModifiers.
		System.Collections.Generic.Stack<IntPair> stack = new System.Collections.Generic.Stack<IntPair>();
		Type currentType = type;
		while (true)
		{
			if (currentType.IsArray)
			{
				// Second holds the rank only for arrays; by-ref and pointer entries leave it at
				// zero.
				stack.Push(new IntPair { First = ModifierArray, Second = currentType.GetArrayRank() });
			}
			else if (currentType.IsByRef)
			{
				stack.Push(new IntPair { First = ModifierByRef });
			}
			else if (currentType.IsPointer)
			{
				stack.Push(new IntPair { First = ModifierPointer });
			}
			else
			{
				break;
			}

			currentType = currentType.GetElementType();
		}
		return stack;
	}

	/// <summary>
	/// Parses the name of the type and gets its structure/definition.
	/// </summary>
	/// <param name="typeName">The name of the type to be parsed.</param>
	/// <returns>Return a stack of the structure definition.</returns>
	public static System.Collections.Generic.Stack<IntPair> ParseTypeModifiers(string typeName)
	{
		// Strips suffixes from the end of the name inward, so the outermost modifier is pushed
		// first and the innermost ends on top. For "Int32[,]*&" the stack ends as array rank 2 on
		// top, then pointer, then by-ref.
		string str = typeName;
		System.Collections.Generic.Stack<IntPair> stack = new System.Collections.Generic.Stack<IntPair>();
		while (true)
		{
			if (str.EndsWith("&", StringComparison.Ordinal))
			{
				stack.Push(new IntPair { First = ModifierByRef });
				str = str.Substring(0, str.Length - 1);
			}
			else if (str.EndsWith("*", StringComparison.Ordinal))
			{
				stack.Push(new IntPair { First = ModifierPointer });
				str = str.Substring(0, str.Length - 1);
			}
			else if (str.EndsWith("[]", StringComparison.Ordinal))
			{
				stack.Push(new IntPair { First = ModifierArray, Second = 1 });
				str = str.Substring(0, str.Length - 2);
			}
			else if (str.EndsWith("]", StringComparison.Ordinal))
			{
				// A bracket group with no commas is rank 1, so each comma adds one: "[,,]" gives
				// rank 3.
				int commaCount = 1;
				int indexOfLeftSquareBracket = -1;
				// Starts just left of the closing bracket. Any character other than ',' or '['
				// throws, so generic arguments or bounded forms such as "[*]" are not accepted
				// here.
				for (int i = str.Length - 2; i >= 0; --i)
				{
					switch (str[i])
					{
						case ',':
							++commaCount;
							break;
						case '[':
							indexOfLeftSquareBracket = i;
							// Setting i to -1 ends the loop once the matching '[' is found.
							i = -1;
							break;
						default:
							throw new InvalidOperationException("Unexpected character found while parsing type name for getting array dimension.");
					}
				}

				if (indexOfLeftSquareBracket < 0)
				{
					throw new InvalidOperationException("Missing opening square bracket '[' while parsing type name for getting array dimension.");
				}

				str = str.Substring(0, indexOfLeftSquareBracket);
				stack.Push(new IntPair { First = ModifierArray, Second = commaCount });
			}
			else
			{
				break;
			}
		}
		return stack;
	}

	/// <summary>
	/// Produces a type with specified structure/definition (also called signature) built on top of underlying type.
	/// </summary>
	/// <param name="firstType">First type.</param>
	/// <param name="structure">Structure/definition (also called signature) to be applied to the type.</param>
	/// <returns>Returns the type with specified modifications.</returns>
	public static Type ApplyTypeModifiers(Type firstType, System.Collections.Generic.Stack<IntPair> structure)
	{
		Type type = firstType;
		// Pops innermost first, so a stack from GetTypeModifiers or ParseTypeModifiers rebuilds
		// layers in their original order. The stack is emptied by this call.
		while (structure.Count > 0)
		{
			IntPair cell = structure.Pop();
			// Entries with any other First value are skipped without error.
			switch (cell.First)
			{
				case ModifierArray:
					// MakeArrayType() gives a vector (T[]), while MakeArrayType(1) would give a
					// rank-1 multidimensional array (T[*]). So rank 1 always maps to the vector
					// form.
					if (cell.Second == 1)
						type = type.MakeArrayType();
					else
						type = type.MakeArrayType(cell.Second);
					break;
				case ModifierByRef:
					type = type.MakeByRefType();
					break;
				case ModifierPointer:
					type = type.MakePointerType();
					break;
			}
		}
		return type;
	}

	/// <summary>
	/// Produces type code of speficied type.
	/// </summary>
	/// <param name="type">The type to be analyzed.</param>
	/// <returns>Returns the numeric type code of the type.</returns>
	public static int GetTypeCodeFor(Type type)
	{
		int typeCode;
		// The table is checked first, so primitives, string and object get their own codes before
		// the array, enum and value-type fallbacks are tried.
		if (TypeCodeTable.Codes.TryGetValue(type, out typeCode))
			return typeCode;
		else if (type.IsArray)
			return 9; // array
		else if (type.IsValueType)
		{
			// Enums are tested before Nullable; a Nullable<T> is a value type but not an Enum
			// subclass.
			if (type.IsSubclassOf(EnumBaseType))
				return 19; // enum
			else if (IsNullableType(type))
				return 5; // nullable
			else
				return 25; // other value type
		}
		else
			return 4; // class
	}

	private static class TypeCodeTable
	{
		public static readonly System.Collections.Generic.Dictionary<Type, int> Codes;

		/// <summary>
		/// Filled once in the static constructor and only read afterwards; adding the same type
		/// twice would throw while the class initializes.
		/// </summary>
		static TypeCodeTable()
		{
			System.Collections.Generic.Dictionary<Type, int> codes = new System.Collections.Generic.Dictionary<Type, int>();
			codes.Add(typeof(object), 7);
			codes.Add(typeof(byte), 12);
			codes.Add(typeof(sbyte), 17);
			codes.Add(typeof(short), 26);
			codes.Add(typeof(int), 1);
			codes.Add(typeof(long), 13);
			codes.Add(typeof(ushort), 16);
			codes.Add(typeof(uint), 3);
			codes.Add(typeof(ulong), 14);
			codes.Add(typeof(IntPtr), 0);
			codes.Add(typeof(UIntPtr), 20);
			codes.Add(typeof(float), 22);
			codes.Add(typeof(double), 8);
			codes.Add(typeof(bool), 15);
			codes.Add(typeof(char), 6);
			codes.Add(typeof(string), 10);
			Codes = codes;
		}
	}
}

/// <summary>
/// Array comparison helpers.
/// </summary>
internal static class ArrayEquality
{
	/// <summary>
	/// Compares two arrays of ints.
	/// </summary>
	/// <param name="arrayA">First array for comparison.</param>
	/// <param name="arrayB">The second array for comparison.</param>
	/// <returns>Returns true if both arrays of the same lengh with equal items at the same indicies.</returns>
	public static bool AreEqual(int[] arrayA, int[] arrayB)
	{
		// Covers the case where both are null or both are the same instance.
		if (arrayA == arrayB)
		{
			return true;
		}
		if (arrayA == null || arrayB == null)
		{
			return false;
		}
		if (arrayA.Length != arrayB.Length)
		{
			return false;
		}
		for (int i = 0; i < arrayA.Length; ++i)
		{
			if (arrayA[i] != arrayB[i])
			{
				return false;
			}
		}
		return true;
	}
}
