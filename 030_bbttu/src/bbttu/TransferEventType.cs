/*
 * Transfer event categories, with None as the default value 0.
 */
namespace bbttu;

enum TransferEventType
{
    None = 0,
    
    StatusChanged = 1,

    Progress = 2,

    Failure = 3,
}
