/*
 * ReadWrite is 3, the bitwise OR of Read 1 and Write 2, so a mask tests either right.
 */
namespace bbttu;

enum ContentAccess
{
    Read = 1,

    Write = 2,

    ReadWrite = 3
}
