/*
 * Binds one language's toggle in the language list. Switching it on stores that language through
 * PlayerData.SetCurrentLanguage, except Language.CHINESE, which is never stored from here. On
 * evtUpdateLanguage(true) the toggle turns on only if its language is the current one. On false,
 * only the CHINESE item turns on. The lock and unlock images swap the blue and red sprites by
 * skin.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using UnityEngine.Events;
using UniRx;

public class LanguageItemCtrl : MonoBehaviour
{
    public Image unLockImage;
    public Image lockImage;

    public Sprite blueSprite;
    public Sprite redSprite;

    public Toggle toggle;

    public Language language;

    void Start()
    {
        setMode(PlayerData.Instance.gameSkin.Value);
        PlayerData.Instance.gameSkin.Subscribe((x) =>
        {
            setMode(x);
        }).AddTo(this);


        toggle.onValueChanged.AddListener((x) =>
        {
            if (x == true)
            {
                if (language != Language.CHINESE)
                {
                    PlayerData.SetCurrentLanguage(language);
                }
            }
        });

        LanguageCtrl.evtUpdateLanguage.AddListener(init);

    }

    void Update()
    {

    }

    void OnDestroy()
    {
        // Detaches from the static event so a destroyed item is no longer called when the panel
        // opens.
        LanguageCtrl.evtUpdateLanguage.RemoveListener(init);
    }


    void init(bool istrue)
    {
        if (istrue)
        {
            if (language == PlayerData.Instance.CurrentLanguage.Value)
            {
                toggle.isOn = true;
            }
        }
        else
        {
            if (language == Language.CHINESE)
            {
                toggle.isOn = true;
            }
        }
    }

    void setMode(int x)
    {
        if (x == 1)
        {
            unLockImage.sprite = blueSprite;
            lockImage.sprite = redSprite;
        }
        else
        {
            unLockImage.sprite = redSprite;
            lockImage.sprite = blueSprite;
        }
    }




}
