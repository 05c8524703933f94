/*
 * Names the two ad mediator setups the game can choose between.
 */
namespace PluginsTemplate.Managers
{
    public enum MediatorType
    {
        HEYZAP,
        ADMOBPREMIUM_HEYZAP
    }
}
