/*
 * Two build modes; default(BuildMode) is Release, value 0.
 */
namespace bbttu;

enum BuildMode
{
    Release = 0,
    Debug = 1
};
