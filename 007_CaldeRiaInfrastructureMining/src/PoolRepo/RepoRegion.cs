namespace CaldeRia.Infrastructure.Mining.PoolRepo
{
    /// <summary>
    /// A region of a pool provider: the part that stands for the region placeholder of its
    /// coins' server URLs.
    /// </summary>
    public class RepoRegion
    {
        public string Name { get; set; }

        public string PartialUrl { get; set; }
    }
}
