/*
 * Scores how closely a candidate type matches a pattern type by walking both in parallel. By-ref,
 * pointer and array types must agree in kind, and arrays also in rank, before their element types
 * are compared recursively. Generic types must share one generic definition and argument count,
 * and the scores of their matching arguments are added together. The bool result says whether the
 * shapes match, and the score comes back through the out parameter. A module-level attribute
 * alongside carries a single integer value.
 */
using System;

namespace CaldeRia.Infrastructure.Shared.utilts
{
    /// <summary>
    /// May appear once per module and is not inherited. The constructor stores its argument
    /// unchanged in the read-only field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module,
                       AllowMultiple = false, Inherited = false)]
    sealed class ACorrelationAttribute : Attribute
    {
        public readonly int mCorrelation;
        public ACorrelationAttribute(int correlation)
        {
            mCorrelation = correlation;
        }
    }

    static class UtilCorrelation
    {
        public static bool Correlate(Type pattern, Type candidate, out int correlation)
        {
            // This is reset first so that every false return leaves correlation at zero, including
            // false results returned from the recursive calls.
            correlation = 0;
            // Identical types score 1 at once, and this includes the case where both are null.
            if (pattern == candidate)
            {
                correlation = 1;
                return true;
            }

            if (pattern == null || candidate == null)
            {
                return false;
            }

            //
            // ref and out paramters
            //
            if (pattern.IsByRef)
            {
                if (!candidate.IsByRef)
                {
                    return false;
                }

                // The element types supply the whole score, so the by-ref wrapper itself adds
                // nothing.
                return Correlate(pattern.GetElementType(), candidate.GetElementType(), out correlation);
            }

            if (candidate.IsByRef)
            {
                return false;
            }

            //
            // pointer parameters
            //

            if (pattern.IsPointer)
            {
                if (!candidate.IsPointer)
                {
                    return false;
                }

                return Correlate(pattern.GetElementType(), candidate.GetElementType(), out correlation);
            }

            if (candidate.IsPointer)
            {
                return false;
            }

            //
            // array parameters
            //

            if (pattern.IsArray)
            {
                if (!candidate.IsArray)
                {
                    return false;
                }

                // For example, int[] and int[,] have different ranks and fail here.
                if (pattern.GetArrayRank() != candidate.GetArrayRank())
                {
                    return false;
                }

                return Correlate(pattern.GetElementType(), candidate.GetElementType(), out correlation);
            }

            if (candidate.IsArray)
            {
                return false;
            }

            //
            // generic types
            //
            if (pattern.IsGenericType != candidate.IsGenericType)
            {
                return false;
            }

            if (pattern.IsGenericType)
            {
                Type genericTypeDefinition1 =
                                pattern.IsGenericTypeDefinition ? pattern : pattern.GetGenericTypeDefinition();
                Type genericTypeDefinition2 =
                                candidate.IsGenericTypeDefinition ? candidate : candidate.GetGenericTypeDefinition();

                if (genericTypeDefinition1 != genericTypeDefinition2)
                {
                    return false;
                }

                Type[] genericArguments1 = pattern.GetGenericArguments();
                Type[] genericArguments2 = candidate.GetGenericArguments();
                if (genericArguments1.Length != genericArguments2.Length)
                {
                    return false;
                }

                for (int index = 0; index < genericArguments1.Length; index++)
                {
                    int argCorrelation;
                    // An argument that does not match adds nothing but does not fail the
                    // comparison. For Dictionary<int,T> against Dictionary<int,string>, int/int
                    // adds 1, T/string adds 0, and the final increment brings the total to 2.
                    if (Correlate(genericArguments1[index], genericArguments2[index], out argCorrelation))
                    {
                        correlation = correlation + argCorrelation;
                    }
                }
            }
            else
            {
                // A non-generic pattern only matches the identical type.
                if (pattern != candidate)
                {
                    return false;
                }
            }

            //
            // normal type
            // 
            ++correlation;

            // The increment above counts the outer type itself, on top of any argument scores.
            return true;
        }
    }
}
