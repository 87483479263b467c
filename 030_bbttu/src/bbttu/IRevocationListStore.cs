/*
 * Holds a bapsf list with add and remove, and receives a callback after deserialization.
 */
using System.Runtime.Serialization;

namespace bbttu;

interface IRevocationListStore : IDeserializationCallback
{
    bapsf RevocationList { get; }
    void Add(bapsf crl);
    void Remove(bapsf crl);
}
