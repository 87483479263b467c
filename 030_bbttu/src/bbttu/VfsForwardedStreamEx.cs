/*
 * Wraps a stream in a VfsForwardedStream so that writes mark it modified and the content can be
 * written back to the given VFS node, without wrapping a stream twice.
 */
using Rebex.IO.FileSystem;
using System;
using System.IO;

namespace bbttu
{
    /// <summary>
    /// Extensions for <see cref="Stream"/> class.
    /// </summary>
    /// <exclude/>
    internal static class VfsForwardedStreamEx
    {
        public static Stream AsVfsForwardedStream(this Stream originalStream, rtduw vfsNode, NodeContent content)
        {
            if (originalStream == null)
                throw new ArgumentNullException(nameof(originalStream));
            if (vfsNode == null)
                throw new ArgumentNullException(nameof(vfsNode));

            // A stream that is already wrapped is returned unchanged, ignoring the given node and
            // content; content is not checked here, but the constructor throws on null.
            VfsForwardedStream vfsForwardedStream = originalStream as VfsForwardedStream;
            if (vfsForwardedStream == null)
                vfsForwardedStream = new VfsForwardedStream(originalStream, content, vfsNode);

            return vfsForwardedStream;
        }
    }
}
