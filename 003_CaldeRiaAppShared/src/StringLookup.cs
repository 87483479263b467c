// Lookup of the strings the code keeps hidden. Their table is not part of the sources, so every
// lookup gives back the id it was asked for, as text.
public static class StringLookup
{
    public static string cfb(int id)
    {
        return id.ToString();
    }

    public static string String(int id)
    {
        return id.ToString();
    }

    public static string cxm(int id)
    {
        return id.ToString();
    }

    public static string Get(int id)
    {
        return id.ToString();
    }
}
