/*
 * Exposes an INodeStorage through a read-only Storage property.
 */
namespace bbttu;

interface INodeStorageProvider
{
    INodeStorage Storage { get; }
}
