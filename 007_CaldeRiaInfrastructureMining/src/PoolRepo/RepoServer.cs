namespace CaldeRia.Infrastructure.Mining.PoolRepo
{
    /// <summary>
    /// One of the servers of a pool coin that offers several, by name.
    /// </summary>
    public class RepoServer
    {
        public string Name { get; set; }

        public string Url { get; set; }
    }
}
