/*
 * Gives a world-space character a life bar. Awake clones the bar prefab above the character and
 * finds its parts by child name, UpdateBar scales the foreground to the remaining life, and
 * UpdateNumber reveals a deck number label.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroBattleLife : MonoBehaviour {

    [SerializeField]
    GameObject _lifeBar;

    Transform _canvasNumber;
    GameObject _deckNumber;
    Transform _lifeBarBack;
    Transform _lifeBarFore;
    Vector3 _aux;


	// Use this for initialization
	void Awake () {
        if(_lifeBar != null)
        {
            // The bar is parented after instantiation, then placed at local position (0, 1.5, -1),
            // 1.5 units up and 1 unit toward negative z.
            _lifeBarBack = GameObject.Instantiate(_lifeBar).transform;
            _lifeBarBack.parent = transform;

            _aux = _lifeBarBack.localPosition;
            _aux.x = 0;
            _aux.y = 1.5f;
            _aux.z = -1f;

            _lifeBarBack.localPosition = _aux;

            // These child names must match the prefab: LifeBarFore, CanvasNumber, and Text inside
            // CanvasNumber.
            _lifeBarFore = _lifeBarBack.FindChild("LifeBarFore");
            _canvasNumber = _lifeBarBack.FindChild("CanvasNumber");
            _deckNumber = _canvasNumber.FindChild("Text").gameObject;

            _canvasNumber.gameObject.SetActive(false);
        }
	}
	
    public void UpdateBar(float currentLife, float maxLife)
    {
        if(_lifeBarFore != null && maxLife > 0)
        {
            _aux = _lifeBarFore.localScale;
            // Example: 30 of 120 life gives an x scale of 0.25. Negative life is clamped to 0, but
            // values above the maximum are not clamped.
            _aux.x = currentLife / maxLife;

            //if life takes too huge hit, just kill
            if(_aux.x < 0)
            {
                _aux.x = 0;
            }

            _lifeBarFore.localScale = _aux;
        }
    }

    /// <summary>
    /// Needs Awake to have found the number canvas, which only happens when a bar prefab is
    /// assigned.
    /// </summary>
    public void UpdateNumber(int deckNumber)
    {
        _canvasNumber.gameObject.SetActive(true);
        _deckNumber.GetComponent<Text>().text = deckNumber.ToString();
    }
}
