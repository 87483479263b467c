/*
 * The two kinds of operation a cloud operation request may ask for.
 */
namespace CaldeRia.Infrastructure.Components.CloudConnect
{
    public enum CcOperationRequestType { UpgradeAgent, UpgradeFirmware }
}
