/*
 * Sets up one snake segment, or a head that carries name, region and flag overlays. Init must run
 * before mTransform, mGameObject or mPointGameObject are read, since they stay null until then.
 * Each Init also resets colour, sprites and overlays, so a segment reused after Disappear shows
 * nothing from its earlier use.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnakeBody : MonoBehaviour
{
    public SpriteRenderer body;
    public SpriteRenderer bgSp;
    public SpriteRenderer flowSp;
    public Transform bodyTransform;
    /// <summary>
    /// 蛇头上的旗子(夺旗)
    /// </summary>
    public GameObject flag;
    /// <summary>
    /// 蛇头上的名字与地区，蛇身上为空
    /// </summary>
    public Text nameText;
    public Text regionText;
    public Text debugText;

    [HideInInspector]
    public Color bodyColor;
    [HideInInspector]
    public Transform mTransform;
    [HideInInspector]
    public GameObject mGameObject;
    [HideInInspector]
    public GameObject mPointGameObject;

    public void Init(int depth, Vector3 pos, Color c, string name, bool isMachine, bool isLocalPlayer, string region, float scale)
    {
        mTransform = transform;
        mGameObject = gameObject;
        mPointGameObject = bodyTransform.gameObject;

        bodyTransform.localPosition = pos;
        // Scale is uniform in x and y, with z kept at 1; for example, 0.8 gives (0.8, 0.8, 1). pos
        // moves only the inner bodyTransform.
        mTransform.localScale = new Vector3(scale, scale, 1f);

        bodyColor = c;
        body.color = c;
        bgSp.color = Color.black;
        bgSp.enabled = false;
        flowSp.enabled = false;

        // Text fields are optional; a null or empty name hides the label.
        if (nameText != null)
        {
            nameText.text = name;
            nameText.gameObject.SetActive(!string.IsNullOrEmpty(name));
        }
        if (regionText != null)
        {
            // Only the last non-empty ';' part is shown, so "A;B" gives "B", and the label is
            // hidden when no part is left.
            string city = Tools.GetCityName(region);
            regionText.text = city;
            regionText.gameObject.SetActive(!string.IsNullOrEmpty(city));
        }
        SetFlag(false);
        ShowDebugTip(string.Empty);
    }

    public void SetFlag(bool isShown)
    {
        if (flag != null)
        {
            flag.SetActive(isShown);
        }
    }

    public void ShowDebugTip(string content)
    {
        if (debugText != null)
        {
            debugText.text = content;
            debugText.gameObject.SetActive(!string.IsNullOrEmpty(content));
        }
    }

    /// <summary>
    /// 回收到对象池(PoolManager 复用未激活的蛇身)
    /// </summary>
    public void Disappear()
    {
        gameObject.SetActive(false);
    }
}
