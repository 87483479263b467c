/*
 * Corner placements plus Custom; ScreenBottomRight equals BottomRight.
 */
namespace GARVARO.Infrastructure.GUI.Entities
{
    public enum LocationType
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Custom,
        ScreenBottomRight = BottomRight
    }
}
