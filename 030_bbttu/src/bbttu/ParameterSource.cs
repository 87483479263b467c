/*
 * Three parameter sources, with Default as the value 0, followed by Fixed and Explicit.
 */
namespace bbttu;

enum ParameterSource
{
    Default = 0,

    Fixed = 1,

    Explicit = 2
};
