/*
 * The four kinds of cloud-connect request: API, SSH, web and operation.
 */
namespace CaldeRia.Infrastructure.Components.CloudConnect
{
    public enum CcRequestType { ApiRequest, SshRequest, WebRequest, OperationRequest }
}
