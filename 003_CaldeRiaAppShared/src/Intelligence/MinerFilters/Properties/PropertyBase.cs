namespace CaldeRia.App.Shared.Intelligence.MinerFilters.Properties
{
    /// <summary>
    /// One entry of a property catalogue: the value of the enum it stands for and the name shown
    /// for it.
    /// </summary>
    public class PropertyBase<TType>
    {
        public PropertyBase(TType type, string name)
        {
            this.Type = type;
            this.Name = name;
        }

        public TType Type { get; }

        public string Name { get; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
