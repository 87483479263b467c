namespace CaldeRia.App.Shared.Cloud
{
    public class LambdaRequest
    {
        /// <summary>
        /// url address
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// body
        /// </summary>
        public object Body { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="url"></param>
        /// <param name="body"></param>
        public LambdaRequest(string url, object body)
        {
            Url = url;
            Body = body;
        }
    }
}
