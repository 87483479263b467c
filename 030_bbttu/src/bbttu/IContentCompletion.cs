/*
 * Takes a node through SetNode and a Finish call with a flag saying whether nodes with contents
 * exist.
 */
namespace bbttu;

interface IContentCompletion
{
    void Finish(bool nodesWithContentsExist);
    void SetNode(fdtbe node);
}
