using CaldeRia.App.Shared.Rules;
using CaldeRia.Infrastructure.Cloud.WebModels;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// A user rule's name and enabled state as the web sends them; its triggers and actions stay.
    /// </summary>
    public class RuleModelProvider : RuleModel, IReconstructor<UserRule>
    {
        int? IReconstructor<UserRule>.ID
        {
            get => ID;
            set => ID = value ?? 0;
        }

        public void ReconstructTo(ref UserRule obj)
        {
            obj.Description = Description;
            obj.Enabled = Enabled;
        }
    }
}
