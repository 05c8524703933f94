/*
 * Shows the ship parts that match the player's evolution level. Init subscribes to the economy
 * manager's evolve and reset events and draws the ship once. After that, enabling the object or
 * either event redraws it. Each redraw hides every part, runs one activation action chosen from a
 * table by level, and picks a banner sprite. It puts that sprite on a SpriteRenderer if one is
 * assigned, or else on a UI Image. Levels past the table's end cycle through its last three
 * entries, and the banner advances every three levels.
 */
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShipCustomizer : MonoBehaviour
{
	public GameObject spriteBaseBasic;
	public GameObject spriteHeadBasic;
    public GameObject spriteArmorBasic;
    public GameObject spriteFrontShieldBasic;
	public GameObject advanceShip01;
    public GameObject advanceShip02;
    public GameObject spriteFoam;
	public GameObject spriteBackShield;
    public GameObject spriteFlag;
    public GameObject spriteBanner;
    /// <summary>
    /// Banner sprites. Entry 0 is used below level 5, and higher levels step through the array,
    /// wrapping at its end.
    /// </summary>
    public Sprite[] spriteTypeOfBanners;
    public SpriteRenderer spriteRendererBanner;
	public Image imageBanner;
	private Sprite spriteCurrentBanner;


	/// <summary>
	/// One action per skin stage. Levels 0 to 4 index it directly, and higher levels use the
	/// cycling rule in ChangeShipSkin. Each action only turns parts on and relies on
	/// DesactiveAllElements having run first.
	/// </summary>
	private System.Action<ShipCustomizer>[] changeShipSkinForLevel = new System.Action<ShipCustomizer>[]{
		s => { s.spriteFoam.SetActive (true);
               s.spriteBaseBasic.SetActive(true);
		},
		s => { s.spriteFoam.SetActive (true);
			   s.spriteBaseBasic.SetActive(true);
               s.spriteHeadBasic.SetActive (true);
		},
		s => { s.spriteFoam.SetActive (true);
			   s.spriteBaseBasic.SetActive(true);
               s.spriteHeadBasic.SetActive (true);
               s.spriteBanner.SetActive (true);
		},
		s => { s.spriteFoam.SetActive (true);
			   s.spriteBaseBasic.SetActive(true);
               s.spriteHeadBasic.SetActive (true);
               s.spriteBanner.SetActive (true);
               s.spriteFrontShieldBasic.SetActive (true);
               s.spriteBackShield.SetActive (true);
		},
		s => { s.spriteFoam.SetActive (true);
               s.spriteBaseBasic.SetActive(true);
               s.spriteBanner.SetActive (true);
               s.spriteHeadBasic.SetActive (true);
               s.spriteFrontShieldBasic.SetActive (true);
               s.spriteBackShield.SetActive (true);
               s.spriteFlag.SetActive (true);
		},
		s => { s.spriteFoam.SetActive (true);
			   s.spriteBaseBasic.SetActive(true);
               s.spriteHeadBasic.SetActive (true);
               s.spriteBanner.SetActive (true);
               s.spriteFrontShieldBasic.SetActive (true);
               s.spriteBackShield.SetActive (true);
               s.spriteFlag.SetActive (true);
               s.spriteArmorBasic.SetActive(true);
		},
		s => { s.spriteFoam.SetActive (true);
               s.spriteBanner.SetActive (true);
               s.spriteBackShield.SetActive (true);
               s.spriteFlag.SetActive (true);
               s.advanceShip01.SetActive (true);
		},
		s => { s.spriteFoam.SetActive (true);
               s.spriteBanner.SetActive (true);
               s.spriteBackShield.SetActive (true);
               s.spriteFlag.SetActive (true);
               s.advanceShip02.SetActive (true);
		},
	};

    /// <summary>
    /// Set once by Init. Until then OnEnable and both event handlers do nothing.
    /// </summary>
    private bool _init = false;

	public void Init()
	{
        if (!_init)
        {
            _init = true;
            // Unsubscribing before subscribing keeps each handler from being attached twice.
            Singleton<EconomyManager>.Instance.OnShipTryEvolve -= OnShipTryEvolveHandler;
            Singleton<EconomyManager>.Instance.OnShipTryEvolve += OnShipTryEvolveHandler;
            Singleton<EconomyManager>.Instance.OnShipReset -= OnShipResetHandler;
            Singleton<EconomyManager>.Instance.OnShipReset += OnShipResetHandler;

            ChangeShipSkin();
        }
	}

    private void OnEnable()
    {
        if (_init) 
            ChangeShipSkin();
    }

    private void OnShipTryEvolveHandler(object sender, EventArgs e)
    {
        if (_init) 
            ChangeShipSkin();
    }

    private void OnShipResetHandler(object sender, EventArgs e)
    {
        if (_init) 
            ChangeShipSkin();
    }

    private void ChangeShipSkin()
    {
        DesactiveAllElements();
        
        if(Singleton<UserManager>.Instance.Ship.CurrentEvolve < 5)
        {
			spriteCurrentBanner = spriteTypeOfBanners[0];
			changeShipSkinForLevel[Singleton<UserManager>.Instance.Ship.CurrentEvolve](this);
        }
        else
        {
			// Example: level 11 gives evol 6, so the banner index is 2 modulo the array length and
			// the skin entry is 6 % 3 + 5 = 5. Levels 5, 8 and 11 all use entry 5, with banners 0,
			// 1 and 2.
			int evol = Singleton<UserManager>.Instance.Ship.CurrentEvolve - 5;
			spriteCurrentBanner = spriteTypeOfBanners[Mathf.FloorToInt(evol / 3f) % spriteTypeOfBanners.Length];
			evol = evol % 3 + 5;
            changeShipSkinForLevel[evol](this);
        }
		// The SpriteRenderer takes priority, and imageBanner is only set when no renderer is
		// assigned.
		if (spriteRendererBanner != null) 
            spriteRendererBanner.sprite = spriteCurrentBanner;
		else {
			var newSpriteBanner = spriteCurrentBanner;
			imageBanner.sprite = newSpriteBanner;
			if(newSpriteBanner)imageBanner.sprite = spriteCurrentBanner;
		}
    }
    /// <summary>
    /// Hides every part so the chosen stage starts from a bare ship and no part from an earlier
    /// level stays visible.
    /// </summary>
    private void DesactiveAllElements()
    {
        spriteBaseBasic.SetActive(false);
        spriteHeadBasic.SetActive(false);
        spriteArmorBasic.SetActive(false);
        spriteFrontShieldBasic.SetActive(false);
        advanceShip01.SetActive(false);
        advanceShip02.SetActive(false);
        spriteFoam.SetActive(false);
        spriteBackShield.SetActive(false);
        spriteBanner.SetActive(false);
        spriteFlag.SetActive (false);
	}
}
