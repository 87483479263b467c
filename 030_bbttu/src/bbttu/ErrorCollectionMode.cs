/*
 * Three error collection choices; FirstOnly is the default value 0.
 */
namespace bbttu;

enum ErrorCollectionMode
{
    FirstOnly = 0,

    All = 1,

    Aggregated = 2
}
