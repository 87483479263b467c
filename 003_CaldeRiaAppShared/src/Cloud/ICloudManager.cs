/*
 * Cloud state access: a Run entry point, a state-change event, display text for a CloudState, and
 * adding a LambdaRequest with a bool result.
 */
using System;
using CaldeRia.App.Shared.Settings.Cloud;

namespace CaldeRia.App.Shared.Cloud
{
    public interface ICloudManager
    {
        event EventHandler CloudStateChanged;
        string GetStateDisplay(CloudState state);

        bool AddLambdaRequest(LambdaRequest request);

        void Run();
    }
}
