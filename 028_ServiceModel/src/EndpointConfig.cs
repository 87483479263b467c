/*
 * Holds the connection settings that ChannelFactoryProvider keeps for each registered contract
 * type: address, binding, optional duplex callback context and operation timeout. The provider
 * reads them when it builds a factory and when it sets a channel's timeout.
 */
#region Using

using System.ServiceModel;
using System.ServiceModel.Channels;

#endregion

/// <summary>
/// Connection configuration of a registered WCF client endpoint.
/// </summary>
internal sealed class EndpointConfig
{
    private EndpointAddress endpoint;
    private Binding binding;
    /// <summary>
    /// Null makes the provider build a plain ChannelFactory; non-null makes it build a
    /// DuplexChannelFactory, and the context is aborted when the provider is disposed.
    /// </summary>
    private InstanceContext callbackContext;
    /// <summary>
    /// Milliseconds; 0 means no value of its own, so the provider falls back to its constructor
    /// default.
    /// </summary>
    private int operationTimeout;

    public EndpointConfig(EndpointAddress endpoint, Binding binding, InstanceContext callbackContext = null, int operationTimeout = 0)
    {
        SetEndpoint(endpoint);
        SetBinding(binding);
        SetCallbackContext(callbackContext);
        SetOperationTimeout(operationTimeout);
    }

    public EndpointAddress GetEndpoint()
    {
        return endpoint;
    }

    public void SetEndpoint(EndpointAddress value)
    {
        endpoint = value;
    }

    public Binding GetBinding()
    {
        return binding;
    }

    public void SetBinding(Binding value)
    {
        binding = value;
    }

    public InstanceContext GetCallbackContext()
    {
        return callbackContext;
    }

    public void SetCallbackContext(InstanceContext value)
    {
        callbackContext = value;
    }

    public int GetOperationTimeout()
    {
        return operationTimeout;
    }

    public void SetOperationTimeout(int value)
    {
        operationTimeout = value;
    }
}
