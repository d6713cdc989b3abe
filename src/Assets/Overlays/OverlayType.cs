namespace Stores
{
    /// <summary>
    /// no explicit values, so BACK is 0 and SETTINGS is 3
    /// </summary>
    public enum OverlayType
    {
        BACK,
        INFO,
        VISIBILITY,
        SETTINGS
    }
}
