/*
 * A username and password pair that implementers expose for both reading and replacement.
 */
namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    public interface ICommandCredentials
    {
        string Username { get; set; }
        string Password { get; set; }
    }
}
