namespace CaldeRia.Components.WebModels
{
    /// <summary> A single pool as the web interface sends it to be added or changed. </summary>
    public class SinglePoolModelProvider
    {
        public int ID { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }

        public string WorkerName { get; set; }

        public string WorkerPassword { get; set; }

        public string Algorithm { get; set; }
    }
}
