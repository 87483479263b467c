/*
 * Content channel that also reports whether it supports seeking.
 */
namespace bbttu;

interface ISeekableContentChannel : IContentChannel
{
    bool CanSeek { get; }
}
