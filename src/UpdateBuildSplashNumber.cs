/*
 * Writes the application version and EconomyManager's data version into this object's Text as
 * "v<version> dm:<data>". Start sets it once, and Update repeats it every frame while
 * _updateEachFrame is set.
 */
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;
using UnityEngine;

public class UpdateBuildSplashNumber : MonoBehaviour
{
    [SerializeField]
    private bool _updateEachFrame = true;
    
    void Start()
    {
        GetComponent<UnityEngine.UI.Text>().text = "v" + Application.version + " dm:" + EconomyManager.Instance.CurrentDataVersion;
    }

    void Update()
    {
        if(_updateEachFrame)
            GetComponent<UnityEngine.UI.Text>().text = "v" + Application.version + " dm:" + EconomyManager.Instance.CurrentDataVersion;
    }
}
