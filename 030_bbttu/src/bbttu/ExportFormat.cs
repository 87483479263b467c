/*
 * Pkcs12 is 0 here but 1 in BagFormat, so the two enums don't share numbers.
 */
namespace bbttu;

enum ExportFormat
{
    Pkcs12 = 0,
        
    Pkcs8 = 1,
        
    Certificates = 2
}
