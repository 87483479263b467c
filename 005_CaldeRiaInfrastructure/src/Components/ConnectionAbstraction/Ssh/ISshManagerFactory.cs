/*
 * Builds an ISshManager from the login details of one server.
 */
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh
{
    public interface ISshManagerFactory
    {
        ISshManager Create(ServerLogin serverLogin);
    }
}
