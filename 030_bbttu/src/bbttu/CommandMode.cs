/*
 * Three command modes, with None as the default value 0.
 */
namespace bbttu;

enum CommandMode
{
    None = 0,
    Single = 1,
    Repeated = 2
}
