/*
 * Drives the totem display: its stone sprites, a glow whose alpha follows an intensity value, rune
 * particles with looping combo sounds, prestige animations and a flash when the stone changes.
 * SetupHorgr must run first; it sets the sprites, caches the rune emission module, starts two
 * endless coroutines and subscribes to manager and menu events. UpdateHorgr maps _horgrIntensity
 * to glow alpha every frame and lets it decay while no combo is active. UpdateProgressParticles
 * lowers the rune rate each frame and fades the sounds once it is low. AddGlow and AddRunes push
 * these values back up.
 */
using System;
using System.Collections;
using ClashOfClickers.Managers;
using BuilderHUDMenuScreenController = ClashOfClickers.UI.BuilderHUDMenuScreenController;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace ClashOfClickers.UI
{
    public class HorgrController : MonoBehaviour
    {
        public HorgrData[] Horgrs
        {
            get { return _horgrs; }
        }

        [Header( "Horgr Assets" )]
        [SerializeField] private HorgrData[]    _horgrs;

        [SerializeField] private SpriteRenderer _horgrBaseRenderer;
        [SerializeField] private SpriteRenderer _horgrSymbolRenderer;

        [SerializeField] private SpriteRenderer   _horgrGlowSymbolRenderer;
        /// <summary>
        /// Intensity lost per second while no combo is active; for example, 0.5 takes a full glow
        /// to zero in 2 seconds.
        /// </summary>
        [SerializeField] private float            _decreaseIntensityFactor;
        [SerializeField] private float            _increaseIntensityFactor;
        [SerializeField] private AnimationCurve   _animGlowAlpha;
        [SerializeField] private Animation        _animGlowPrestige;
        [SerializeField] private Animator         _animGlow3Prestige;
        [SerializeField] private ParticleSystem   _prestigeParticles;

        [Space( 10 )] [SerializeField]          private ParticleSystem[] _levelUpParticles;
        [SerializeField]                        private ParticleSystem   _comboProgressParticles;
        [SerializeField]                        private GameObject       _maxLevelUpParticles;
        /// <summary>
        /// Indexed by the color tier computed in UpdateTotemSprites; each stone's symbol arrays are
        /// indexed by the same tier.
        /// </summary>
        [SerializeField]                        private Color[]          _glowLevelColors;
        [SerializeField]                        private SpriteRenderer[] _horgrRunes;

        private float                            _horgrIntensity;
        private ParticleSystem.EmissionModule    _runesEmission;
        /// <summary>
        /// MinMaxCurve is a struct copy, so changes to it reach the particle system only when
        /// assigned back through _runesEmission.rate, which UpdateProgressParticles does every
        /// frame.
        /// </summary>
        private ParticleSystem.MinMaxCurve       _runesRate;
        /// <summary>
        /// Index in Sounds.ComboRunes of the loop started last, so the right sound can be stopped
        /// or faded.
        /// </summary>
        private int                              _lastPlayedAudio;
       
                
        /// <summary>
        /// Rune emission rate per combo level: level 3 gives a rate of 18.
        /// </summary>
        [SerializeField] private int factor = 6 ;

        [Serializable]
        public struct HorgrData
        {
            public Sprite  horgrBase;
            public Sprite[] horgrSymbols;
            public Sprite[] horgrComboSymbols;
        }

       

        // -----------------------------------------
        // 0 - Pre inicialización
        // -----------------------------------------
        public void SetupHorgr()
        {
            // Starts from the first stone's base and tier 0 symbols; InitTotemSprites then
            // replaces them with the stored stone and its current tier.
            _horgrBaseRenderer.sprite    = _horgrs[0].horgrBase;
            _horgrSymbolRenderer.sprite    = _horgrs[0].horgrSymbols[0];
            _horgrGlowSymbolRenderer.sprite = _horgrs[0].horgrComboSymbols[0];

            InitLevelUpParticles();

            SetGlowAlpha( 0.0f );

            // Both coroutines loop forever and drive the glow and rune decay each frame.
            StartCoroutine( UpdateHorgr() );
            StartCoroutine( UpdateProgressParticles() );

            StopAniPrestige();
            InitTotemSprites();

            // Each handler is removed before it is added, so a repeat call leaves one
            // subscription.
            GameBuilderManager.Instance.OnPrestigeStartAnim -= OnPrestigeStartAnimHandler;
            GameBuilderManager.Instance.OnPrestigeStartAnim += OnPrestigeStartAnimHandler;
            GameBuilderManager.Instance.OnPrestigeEndAnim   -= OnPrestigeEndAnimHandler;
            GameBuilderManager.Instance.OnPrestigeEndAnim   += OnPrestigeEndAnimHandler;
            GameBuilderManager.Instance.OnPrefightActive    -= OnPrefightActiveHandler;
            GameBuilderManager.Instance.OnPrefightActive    += OnPrefightActiveHandler;
            BuilderHUDMenuScreenController.ScreenController.OnMenuClosed -= OnUpgradesMenuClosedHandler;
            BuilderHUDMenuScreenController.ScreenController.OnMenuClosed += OnUpgradesMenuClosedHandler;
        }

        private void OnPrestigeStartAnimHandler( object sender, EventArgs e )
        {
            PlayAniPrestige();
        }

        private void OnPrestigeEndAnimHandler( object sender, EventArgs e )
        {
            StopAniPrestige();
        }

        private void OnPrefightActiveHandler( object sender, EventArgs e )
        {
            // Entering prefight cancels the combo and fades the loop AddRunes last started; the
            // zeroed rate reaches the particles on the next frame of UpdateProgressParticles.
            GameBuilderManager.Instance.ComboTotemManager.CancelCombo();
            AudioManager.Instance.StartFade( Sounds.ComboRunes[_lastPlayedAudio], 0.0f, 0.5f, true );
            _runesRate.constant = 0;
        }
        
        private void PlayAniPrestige()
        {
            _horgrIntensity = 1.0f;

            _animGlowPrestige.gameObject.SetActive( true );
            _animGlowPrestige.Play();
            _prestigeParticles.Play();
            // Invoke looks the method up by name, so renaming PlayRaysPrestige stops the rays
            // without a compile error.
            Invoke( "PlayRaysPrestige", BuilderPanelPrestigeScreenController.ScreenController.RaysDelay );
        }

        private void StopAniPrestige()
        {
            _animGlow3Prestige.Stop();
            _animGlow3Prestige.gameObject.SetActive( false );
            _prestigeParticles.Stop();
            _animGlowPrestige.Stop();
            _animGlowPrestige.gameObject.SetActive( false );
        }

        private void PlayRaysPrestige()
        {
            _animGlow3Prestige.gameObject.SetActive( true );
            // Rebind resets the Animator so the rays state plays from its start on each prestige.
            _animGlow3Prestige.Rebind();
            _animGlow3Prestige.Play( "RaysPrestige" );
        }
        
        private IEnumerator UpdateHorgr()
        {
            while( true )
            {
                SetGlowAlpha( _animGlowAlpha.Evaluate( _horgrIntensity ));
                // Intensity decays and is clamped to 0..1 only while the combo level is zero or
                // below; during a combo AddGlow can raise it above 1.
                if( GameBuilderManager.Instance.ComboTotemManager.ComboLv <= 0 )
                {
                    _horgrIntensity -= _decreaseIntensityFactor * Time.deltaTime;
                    _horgrIntensity = Mathf.Clamp( _horgrIntensity, 0, 1 );
                }
                
                yield return null;        
            }
        }

        private IEnumerator UpdateProgressParticles()
        {
            while( true ){

                // The decrease is per frame, not per second: after AddRunes(2) with factor 6, the
                // rate of 12 falls below 0.5 after about 115 frames.
                _runesRate.constant -= 0.1f;
                
                _runesEmission.rate = _runesRate;

                // Below 0.5, every rune loop still playing is faded, and this repeats each frame
                // while the rate stays low.
                if( _runesRate.constant < 0.5f )
                {
                    for( var i = 0; i < Sounds.ComboRunes.Length; i++ )
                    {
                        if( Sounds.ComboRunes[i].AudioSource.isPlaying )
                        {
                            AudioManager.Instance.StartFade( Sounds.ComboRunes[i], 0f, 0.5f, true );               
                        }
                    }
                }

                yield return null;
            }
        }

        private IEnumerator DisableParticleWhenAnimationFinish()
        {
            _maxLevelUpParticles.SetActive( true );
            // The max-level effect object stays visible for two seconds and is then hidden.
            yield return new WaitForSeconds( 2 );

            _maxLevelUpParticles.SetActive( false );
        }

        private void SetGlowAlpha( float alpha )
        {
            // Color is a struct, so it is copied, changed and assigned back.
            Color newColor = _horgrGlowSymbolRenderer.color;
            newColor.a                 = alpha;
            _horgrGlowSymbolRenderer.color = newColor;
        }

        public void AddGlow()
        {
            // Each call adds _increaseIntensityFactor; the glow rises on the next frame of
            // UpdateHorgr.
            _horgrIntensity += _increaseIntensityFactor;
        }

        public void AddRunes( int level )
        {
          
            // Level 1 maps to the first rune sound; with three sounds, level 5 maps to index 2 and
            // level 0 or less maps to index 0.
            var clampLevel = Mathf.Clamp( level - 1, 0, Sounds.ComboRunes.Length - 1 );
            
            // The looping sound is swapped only when the level changes or it is no longer playing,
            // so repeat taps at one level do not restart it.
            if( _lastPlayedAudio != clampLevel || !Sounds.ComboRunes[clampLevel].AudioSource.isPlaying )
            {
                AudioManager.Instance.StopAudio( Sounds.ComboRunes[_lastPlayedAudio] );
                AudioManager.Instance.PlayAudio( Sounds.ComboRunes[clampLevel], true ,1,0);
            }

            _lastPlayedAudio = clampLevel;
      
            // Only stored here; UpdateProgressParticles writes it to the emission module next
            // frame and then lowers it.
            _runesRate.constant =  (level * factor);

        }

        #region Partículas

        private void InitLevelUpParticles()
        {
            for( int i = 0; i < _levelUpParticles.Length; i++ )
            {
                _levelUpParticles[i].Stop();
            }
            _maxLevelUpParticles.gameObject.SetActive( false );
            SetRunesParticleParams();
        }

        private void SetRunesParticleParams()
        {
            // The emission module is cached once, and its rate is set to zero so no runes emit
            // until AddRunes.
            _runesEmission = _comboProgressParticles.emission;
            _runesRate     = _runesEmission.rate;

            _runesRate.constant = 0;
            _runesEmission.rate = _runesRate;
        }
        
        public void LevelUpTotem()
        {
            AudioManager.Instance.PlayAudio( Sounds.ComboLevelUp );
            
            for( int i = 0; i < _levelUpParticles.Length; i++ )
            {
                _levelUpParticles[i].Play();
            }
        }
        
        public void MaxLevelUpTotem()
        {
            AudioManager.Instance.PlayAudio( Sounds.ComboMaxLevel );
            StartCoroutine( DisableParticleWhenAnimationFinish());
        }
        #endregion

        public void SelectNextHorgrStone()
        {
            int stone;
            // Rerolls until the index differs from the stored totem, so the chosen stone is always
            // a new one.
            do
            {
                stone = UnityEngine.Random.Range( 0, _horgrs.Length );
                
            } while( UserManager.Instance.Totem == stone);
            
            // The new stone is stored at once; the sprites change only midway through the flash
            // animation.
            UserManager.Instance.Totem = stone;
            StartCoroutine( StartChangeHorgrStoneAnimation( stone ));
        }
        
        private void OnUpgradesMenuClosedHandler()
        {
            // Runes and symbols are refreshed on menu close only while the last temple stage is
            // active.
            if( BuilderScreenController.ScreenController.IsLastTempleStageActive() )
            {
                UpdateTotemSprites();
            }
        }

        private void InitTotemSprites()
        {
            _horgrBaseRenderer.sprite = _horgrs[UserManager.Instance.Totem].horgrBase;
            UpdateTotemSprites();
        }

        private void UpdateTotemSprites()
        {
            // The integer remainder gives the last rune to light and the quotient gives the color
            // tier: stage 7 with a change of 3 lights runes 0 and 1 in tier 2.
            var rune = BuilderScreenController.ScreenController.GetHorgrStage() % BuilderScreenController.ScreenController.GetHorgrStateChange();
            var color    = BuilderScreenController.ScreenController.GetHorgrStage() /  BuilderScreenController.ScreenController.GetHorgrStateChange();

            // Past the last color, the tier is held at the last color and every rune is lit; for
            // example, 3 colors with stage 10 and change 3 give tier 3, capped to 2.
            if( color >= _glowLevelColors.Length )
            {
                color  = _glowLevelColors.Length - 1;
                rune = _horgrRunes.Length-1;
            }

            for( int i = 0; i < _horgrRunes.Length; i++ )
            {
                if( i <= rune )
                {
                    _horgrRunes[i].gameObject.SetActive( true );                
                    _horgrRunes[i].color          = _glowLevelColors[color];
                    // Symbol sprites follow the tier and are set only when at least one rune is
                    // lit.
                    _horgrSymbolRenderer.sprite    = _horgrs[UserManager.Instance.Totem].horgrSymbols[color];
                    _horgrGlowSymbolRenderer.sprite = _horgrs[UserManager.Instance.Totem].horgrComboSymbols[color];
                }
                else
                {
                    _horgrRunes[i].gameObject.SetActive( false );
                }
            }
        }

        IEnumerator StartChangeHorgrStoneAnimation( int stone )
        {
            // After a 0.2 s pause, _FlashAmount on both materials ramps from 0 to 1 over a second.
            // The sprites swap at full flash, and after 0.4 s the amount ramps back down.
            yield return new WaitForSeconds( 0.2f );
            
            float timer = 0;
            float duration = 1f;

            while( timer < duration )
            {
                _horgrBaseRenderer.material.SetFloat( "_FlashAmount", timer / duration );
                _horgrSymbolRenderer.material.SetFloat( "_FlashAmount", timer / duration );
                timer += Time.deltaTime;
                yield return null;
            }

            ChangeHorgrStoneSprites( stone );

            yield return new WaitForSeconds( 0.4f );

            timer = 0;

            while( timer < duration )
            {
                _horgrBaseRenderer.material.SetFloat( "_FlashAmount", 1 - timer / duration );
                _horgrSymbolRenderer.material.SetFloat( "_FlashAmount", 1 - timer / duration );
                timer += Time.deltaTime;
                yield return null;
            }

            // The loop stops just short of the duration, so the amount is set to exactly 0.
            _horgrBaseRenderer.material.SetFloat( "_FlashAmount", 0 );
            _horgrSymbolRenderer.material.SetFloat( "_FlashAmount", 0 );

            // ChangeHorgrStoneSprites sets tier 0 symbols; this call puts back the symbols and
            // runes for the current stage.
            UpdateTotemSprites();

        }

        private void ChangeHorgrStoneSprites( int stone )
        {
            _horgrBaseRenderer.sprite       = _horgrs[stone].horgrBase;
            _horgrSymbolRenderer.sprite     = _horgrs[stone].horgrSymbols[0];
            _horgrGlowSymbolRenderer.sprite = _horgrs[stone].horgrComboSymbols[0];

        }
    }
}
