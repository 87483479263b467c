/*
 * Contract to load and store coin images as base64 text keyed by short name.
 */
namespace CaldeRia.Infrastructure.Components.Currency
{
    public interface ICoinImageData
    {
        string LoadImageBase64FromDisk(string shortName);
        void StoreImageBase64ToDisk(string base64Data, string shortName);
    }
}
