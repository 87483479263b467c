/*
 * One asynchronous close operation that returns a Task with no result.
 */
using System.Threading.Tasks;

namespace bbttu;

interface IAsyncClosable
{
    Task CloseAsync();
}
