/*
 * Exposes the current SoftwareModel through a read-only Software property.
 */
namespace CaldeRia.Infrastructure.Entities.Engines
{
    public interface ISoftwareModelManager
    {
        SoftwareModel Software { get; }
    }
}
