namespace CaldeRia.Infrastructure.Cloud.CommandModels
{
    /// <summary>
    /// Marks a type that can travel as the parameters of a web command.
    /// </summary>
    public interface IWebParam
    {
    }
}
