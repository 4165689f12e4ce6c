/*
 * Loading screen that names the chosen map and game mode, scales the map's background to the
 * canvas height, and later fades all of its visuals out together.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : WindowGUI
{
    public Sprite[] mapSprites;
    public Text mapLbl;
    public Text loadingLbl;
    public Image bgr;
    public Image[] frames;
    bool mapLblVis = true;
    void Awake()
    {

    }

    public void setMapLblVis(bool vis)
    {
        mapLblVis = vis;
        mapLbl.gameObject.SetActive(vis);
    }

    private void Start()
    {
        // The user's map index selects both the theme name here and the background sprite below.
        mapLbl.text = Road.themeNames[User.Instance.getMap()] + " - " + GameBalance.GameModeNames[User.Instance.getGameMode()];
        RectTransform rectTransform = bgr.GetComponent<RectTransform>();
        // Uniform scale to canvas height, keeping the aspect ratio, e.g. canvas 1080 and rect
        // 720x1280 give 1.5, so 1080x1920.
        float scale = GUI2D.Instance.getRootCanvasHeight() / rectTransform.rect.height;
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width * scale);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height * scale);
        bgr.sprite = mapSprites[User.Instance.getMap()];
    }

    public void fadeOutBgr()
    {
        bgr.CrossFadeAlpha(0.0f, 0.6f, false);
        // A map label hidden through setMapLblVis is not faded.
        if (mapLblVis)
        {
            mapLbl.CrossFadeAlpha(0.0f, 0.6f, false);
        }

        loadingLbl.CrossFadeAlpha(0.0f, 0.6f, false);
        frames[0].CrossFadeAlpha(0.0f, 0.6f, false);
        frames[1].CrossFadeAlpha(0.0f, 0.6f, false);
    }
}
