
/*
 * A model with an optional ID that writes its data into an object passed by ref.
 */
namespace CaldeRia.App.Shared.WebModels
{
    public interface IReconstructor<T>
    {
        int? ID { get; set; }
        void ReconstructTo(ref T obj);
    }
}
