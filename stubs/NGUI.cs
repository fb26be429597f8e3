// Stand-in for the NGUI widgets that the game's screens use (UILabel, UISprite, UIButton, UIAtlas,
// UIFont). NGUI is not rebuilt: widgets keep their text and fill, and nothing is drawn. NGUI sends
// OnClick() and OnPress(bool) to a pressed button's object; here the host does it with SendMessage.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISprite : MonoBehaviour
{
    public float fillAmount = 1f;

    /// <summary>Snaps the widget to whole pixels: its local position and scale are rounded.</summary>
    public void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition, s = transform.localScale;
        transform.localPosition = new Vector3(Round(p.x), Round(p.y), Round(p.z));
        transform.localScale = new Vector3(Round(s.x), Round(s.y), Round(s.z));
    }

    static float Round(float value) { return (float)System.Math.Round(value); }
}

public class UIButton : MonoBehaviour { }

public class UIAtlas : MonoBehaviour
{
    /// <summary>The atlas that widgets referring to this one draw from instead.</summary>
    public UIAtlas replacement;
}

public class UIFont : MonoBehaviour { }
