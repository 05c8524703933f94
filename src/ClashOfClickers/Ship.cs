using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using PluginsTemplate.Managers;

namespace ClashOfClickers
{
    /* La información de la nave está ubicada dentro de userData, guarda NÚMERO DE NAVE, EvolveLevel y Evolve ACTUAL, no debería quedar nada mas que guardar.
    *  Este script maneja la nave NO la persistencia de datos.
    */

    public class Ship
    {        
        // -----------------------------------------
        // 0 - Pre inicialización
        // -----------------------------------------
        public Ship()
        {
            // Called from the constructor while AddListeners subscribes to nothing.
            AddListeners();
        }

        ~Ship()
        {
        }


        // -----------------------------------------
        // 6 - Gestión
        // -----------------------------------------
        public void Reset()
        {
            UserManager.Instance.ResetShip();
        }

        /// <summary>
        /// Spends the required resource and raises the ship level by one.
        /// </summary>
        public void LevelUp( CocInt reqResource )
        {
            // A null cost is treated as zero, so the level still rises without spending.
            if( reqResource == null )
            {
                reqResource = new CocInt( 0 );
            }

            // The cost is negated so the update removes it from the stock.
            GameBuilderManager.Instance.UpdateResource1( -reqResource, false );
            UserManager.Instance.Ship.CurrentLevel++;
            AnalyticsManager.Instance.SendEventShipLevelUp( UserManager.Instance.Ship.CurrentLevel );
        }

        /// <summary>
        /// Evolution counts as a level-up too: the resource is spent and the level raised before
        /// the evolve step.
        /// </summary>
        public void Evolve( CocInt reqResource )
        {
            LevelUp( reqResource );
            
            // ship evolution
            UserManager.Instance.Ship.CurrentEvolve++;
            // Records the level reached by this evolve, already including the level-up above.
            UserManager.Instance.Ship.LastEvolveLevel = UserManager.Instance.Ship.CurrentLevel;
        }

        // -----------------------------------------
        // 8 - Comprobaciones extra
        // -----------------------------------------
        public bool CheckIfCanEvolveWithCurrentResources()
        {
            // True when the stock exactly equals the cost.
            return EconomyManager.Instance.GetCurrentShipCost() <= EconomyManager.Instance.GetUserResourceForShip();
        }

        // -----------------------------------------
        // 9 - ADD LISTENERS
        // -----------------------------------------
        protected void AddListeners()
        {
            
        }
    }
}
