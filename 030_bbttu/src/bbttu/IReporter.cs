/*
 * Accepts midrt values through one Report method.
 */
namespace bbttu;

interface IReporter
{
    void Report(midrt value);
}
