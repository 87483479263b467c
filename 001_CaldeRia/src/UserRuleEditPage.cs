/*
 * Editable dialog page for user rules with no behavior of its own.
 */
using CaldeRia.App.Shared.Rules;
using GARVARO.Infrastructure.GUI.Dialogs;

internal class UserRuleEditPage : EditablePage<UserRule>
{
    public UserRuleEditPage()
    {
    }
}
