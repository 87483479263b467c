/*
 * Anything carrying a readable and writable Description string.
 */
namespace CaldeRia.Infrastructure.Intelligence
{
    public interface IDescription
    {
        string Description { get; set; }
    }
}
