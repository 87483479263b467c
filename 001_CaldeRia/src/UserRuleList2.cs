using CaldeRia.App.Shared.Rules;
using GARVARO.Infrastructure.GUI.Dialogs;

/// <summary>
/// Page for editing user rules; behaviour comes from EditablePage.
/// </summary>
internal class UserRuleList2 : EditablePage<UserRule>
{
    public UserRuleList2()
    {
    }
}
