/*
 * Draws optional debug overlays with IMGUI: a frame time and fps label with the app version under
 * it, and a square showing network reachability. Init disables the component, so Update and OnGUI
 * run only after something sets enabled back to true.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;

namespace PluginsTemplate.Managers
{
  public class DebugManager : Manager<DebugManager>
  {

    [SerializeField]
    bool _pause;
    [SerializeField]
    bool _fps;
    [SerializeField]
    bool _internetConnection;

    float deltaTime = 0.0f;
    Texture2D backgroundTexture;
    GUIStyle textureStyle;

    public DebugManager()
    {

    }

    public override void Init()
    {
      base.Init();
      enabled = false;
    }

    void Update()
    {
      if (_fps)
      {
        // An exponential moving average that moves 10% toward the latest frame time each frame;
        // from 0.020 with a 0.030 frame it becomes 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
      }
    }

    void OnGUI()
    {
      if (_fps)
      {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // This uses integer math: at a screen height of 1080 the label is 21 pixels tall and the
        // font size is 43. The label turns red at 30 fps or below.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperCenter;
        style.fontSize = h * 2 / 50;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        if (fps > 30){
          style.normal.textColor = Color.green;
        }else {
          style.normal.textColor = Color.red;
        }

        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);

        GUI.Label(new Rect(rect.x, rect.y + 50, rect.width, rect.height), Application.version, style);
      }

      if (_internetConnection)
      {

        if (Application.internetReachability != NetworkReachability.NotReachable)
          DrawRect(new Rect(Screen.width / 2 - 25, 100, 50, 50), Color.green);
        else
          DrawRect(new Rect(Screen.width / 2 - 25, 100, 50, 50), Color.red);
      }
    }

    void DrawRect(Rect position, Color color, GUIContent content = null)
    {
      // The white-background style is created once so that GUI.backgroundColor can tint it. The
      // old color is restored afterward so later GUI calls keep their own tint.
      if (textureStyle == null)
      {
        backgroundTexture = Texture2D.whiteTexture;
        textureStyle = new GUIStyle();
        textureStyle.normal.background = backgroundTexture;
      }
      var backgroundColor = GUI.backgroundColor;
      GUI.backgroundColor = color;
      GUI.Box(position, content ?? GUIContent.none, textureStyle);
      GUI.backgroundColor = backgroundColor;
    }
  }
}
