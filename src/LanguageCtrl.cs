/*
 * Runs a fading language panel that fades out on wake, opens from openBtn and closes from
 * closeBtn. Opening adds one to a PlayerData language counter and raises evtUpdateLanguage(true).
 * The background and close-button sprites follow PlayerData.Instance.gameSkin: 1 picks the blue
 * set and any other value the red set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UniRx;

public class LanguageCtrl : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every panel and item. Listeners stay attached until removed,
    /// which LanguageItemCtrl does in OnDestroy.
    /// </summary>
    public static UpdateLanguageItem evtUpdateLanguage = new UpdateLanguageItem();
    public class UpdateLanguageItem : UnityEvent<bool> { }

    public Button openBtn;
    public Button closeBtn;
    public CanvasGroup canvasGroup;

    public Image bg;
    public Sprite blueSprite;
    public Sprite redSprite;

    public Sprite returnBlueSprite;
    public Sprite returnRedSprite;

    void Awake()
    {
        hide();
    }

    void Start()
    {
        setMode(PlayerData.Instance.gameSkin.Value);
        PlayerData.Instance.gameSkin.Subscribe((x) =>
        {
            setMode(x);
        }).AddTo(this);


        openBtn.onClick.AddListener(() =>
        {
            PlayerData.Instance.setlanguageCount(1);
            show();
        });

        closeBtn.onClick.AddListener(() =>
        {
            hide();
        });
    }

    void Update()
    {

    }

    void setMode(int x)
    {
        if (x == 1)
        {
            bg.sprite = blueSprite;
            closeBtn.GetComponent<Image>().sprite = returnBlueSprite;
        }
        else
        {
            bg.sprite = redSprite;
            closeBtn.GetComponent<Image>().sprite = returnRedSprite;
        }
    }

    void show()
    {
        evtUpdateLanguage.Invoke(true);
        canvasGroup.DOFade(1, .5f);

        // Input turns on at once while alpha tweens over 0.5 s, so the panel takes clicks before
        // it is fully visible.
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;
    }

    void hide()
    {
        canvasGroup.DOFade(0, .5f);

        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
    }
}
