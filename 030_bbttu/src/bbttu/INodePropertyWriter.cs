/*
 * Sets a named property of any type T on a node and returns an rtduw.
 */
namespace bbttu;

interface INodePropertyWriter : wmeav
{
    rtduw SetProperty<T>(rtduw node, string name, T value);
}
