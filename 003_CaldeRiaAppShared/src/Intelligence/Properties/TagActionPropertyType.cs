namespace CaldeRia.App.Shared.Intelligence.Properties
{
    /// <summary>
    /// Tag changes a rule can make.
    /// </summary>
    public enum TagActionPropertyType
    {
        AddTag,
        ChangeTag,
        RemoveTag,
        RemoveAllTags
    }
}
