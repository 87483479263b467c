namespace GARVARO.Infrastructure.FeatureProvider
{
    public interface IFeatureProvider<T>
    {
        T GetEnabledFeatures();
    }
}
