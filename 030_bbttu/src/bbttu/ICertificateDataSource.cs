/*
 * Supplies certificate data as a byte array.
 */
namespace bbttu;

interface ICertificateDataSource
{
    byte[] GetCertificateData();
}
