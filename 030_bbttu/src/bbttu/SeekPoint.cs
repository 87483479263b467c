/*
 * End is 1 and Current is 2, while System.IO.SeekOrigin has Current 1 and End 2, so a direct cast
 * between them swaps those two.
 */
namespace bbttu;

enum SeekPoint
{
    Begin = 0,
    
    End = 1,
    
    Current = 2
}
