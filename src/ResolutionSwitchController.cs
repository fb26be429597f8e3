/*
 * Startup step that caps the frame rate at 60, points the reference NGUI atlas at a replacement
 * loaded from Resources, and then loads the "Main Menu" scene.
 */
using UnityEngine;

public class ResolutionSwitchController : MonoBehaviour
{
    public UIAtlas ReferenceAtlas;
    public string Atlas_3_4;
    public string Atlas_16_9;

    public UIFont ReferenceFont;
    public string SDFontName;
    public string HDFontName;




    public GameObject ReplacementAtlas;
    public GameObject ReplacementFont;

    public UILabel screenWidthLabel;
    public UILabel screenHeightLabel;

    public bool disableInEditor = true;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        LoadResources();
    }


    void LoadResources()
    {

        // Width over height; 1920×1080 gives about 1.78 and 1024×768 about 1.33, which is within
        // the 1.5 threshold.
        float fScreenRatio = (float)Screen.width / (float)Screen.height;

        if (fScreenRatio <= 1.5f)
        {
            ReplacementAtlas = Resources.Load("Atlas/16_9/" + Atlas_16_9) as GameObject;
        }
        else
        {
            ReplacementAtlas = Resources.Load("Atlas/16_9/" + Atlas_16_9) as GameObject;
        }

        // Setting replacement makes widgets that use ReferenceAtlas draw from the loaded atlas
        // instead.
        ReferenceAtlas.replacement = ReplacementAtlas.GetComponent<UIAtlas>();
        Application.LoadLevel("Main Menu");
    }

}
