namespace PluginsTemplate.Ads
{
    /// <summary>
    /// Heyzap mediation with AdMob as its premium network. AdMob is reached through Heyzap's own
    /// mediation, so the bridge calls and state mapping are the Heyzap mediator's.
    /// </summary>
    public class AdMobPremiumHeyzapMediator : HeyzapMediator
    {
    }
}
