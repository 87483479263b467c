/*
 * A contract for web parameter objects that can copy themselves through an untyped Clone.
 */
namespace CaldeRia.Infrastructure.Cloud.CommandModels
{
    public interface IClonableWebParam : IWebParam
    {
        object Clone();
    }
}
