/*
 * Virtual group actions: adding to a group or removing from it.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum VirtualGroupActionPropertyType
    {
        AddToGroup,
        RemoveFromGroup
    }
}
