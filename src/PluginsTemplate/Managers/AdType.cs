/*
 * Names three kinds of ad: static, video and rewarded.
 */
namespace PluginsTemplate.Managers
{
    public enum AdType
    {
        Static,
        Video,
        Rewarded
    }
}
