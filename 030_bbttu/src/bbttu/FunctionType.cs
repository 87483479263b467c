/*
 * Single-member enum; Readable is 0, so default(FunctionType) is Readable.
 */
namespace bbttu;

enum FunctionType
{
    Readable = 0
};
