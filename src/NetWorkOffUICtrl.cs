/*
 * Prompts the player when the app regains focus while NetworkStatus reports no connection. The
 * settings button calls NetworkStatus.gotoSetting and hides the prompt. The No button hides it and
 * sets alreadyNo, which silences it from then on. Button and background sprites follow the
 * gameSkin value.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ZALNERIO;
using UniRx;

public class NetWorkOffUICtrl : MonoBehaviour {
    public CanvasGroup cg;
    public Button setBtn;
    public Button noBtn;

    public Image bg;

    /// <summary>
    /// Never reset, so after one No the prompt stays hidden on every later focus for this object's
    /// life.
    /// </summary>
    bool alreadyNo = false;

    public Sprite blueBtnSprite;
    public Sprite redBtnSprite;

    public Sprite bluebgSprite;
    public Sprite redbgSprite;

    void Awake(){
        setBtn.onClick.AddListener(() => {
            NetworkStatus.gotoSetting();

            hide();
        });

        noBtn.onClick.AddListener(() => {
            alreadyNo = true;

            hide();
        });

    }

    void Start() {
        init(PlayerData.Instance.gameSkin.Value);
        PlayerData.Instance.gameSkin.Subscribe((x) =>
        {
            init(x);
        }).AddTo(this);

        

    }

    void OnEnable() {
        
    }


    /// <summary>
    /// Losing focus does nothing; only regaining it re-checks the network.
    /// </summary>
    void OnApplicationFocus(bool focus) {
        if (focus){
            if (!alreadyNo && !NetworkStatus.isNetworkStatus()){
                show();
            }else{
                hide();
            }
        }   

    }

    void OnDisable() {
        
    }


    void Update() {
        
    }

    void OnDestroy() {
        
    }


    void show() {
        cg.DOFade(1, .5f);
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }

    void hide() {
        cg.DOFade(0, .5f);
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }




    /// <summary>
    /// Only skins 1 and 2 are mapped; any other value leaves the current sprites in place.
    /// </summary>
    void init(int x){
        if (x == 1){
            setBtn.GetComponent<Image>().sprite = blueBtnSprite;
            noBtn.GetComponent<Image>().sprite = blueBtnSprite;
            bg.sprite = bluebgSprite;
        }else if(x == 2){
            setBtn.GetComponent<Image>().sprite = redBtnSprite;
            noBtn.GetComponent<Image>().sprite = redBtnSprite;
            bg.sprite = redbgSprite;
        }
    }
}
