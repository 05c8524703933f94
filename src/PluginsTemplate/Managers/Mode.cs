namespace PluginsTemplate.Managers
{
    /// <summary>
    /// How the ad network loads ads: NON_AUTOMATIC loads them only when Fetch is called, AUTOMATIC
    /// lets the network fetch on its own.
    /// </summary>
    public enum Mode
    {
        NON_AUTOMATIC,
        AUTOMATIC
    }
}
