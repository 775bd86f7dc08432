/*
 * Checks the pooled balls every frame and reports through GameEvent.deadAni whether any sits in a
 * danger band. It activates go when the game returns home. When the app resumes, it clears
 * GoogleMobileAdsScript.isAds.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainUI : MonoBehaviour{

    Vector3 position = Vector3.up * 3;
    public GameObject go;


    void Start(){
        GameEvent.evtGameCtrl.AddListener(GameType);
    }


    void OnApplicationPause(bool pause){
        if(pause == true){
            
        }
        else if(pause == false){
            



            // On resume with the ad flag off, a panel tagged MainUI that is fully opaque and takes
            // input ends the handler early; otherwise the flag is cleared below.
            if( !GoogleMobileAdsScript.isAds){
                GameObject[] panels = GameObject.FindGameObjectsWithTag("MainUI");

                for (int i = 0; i < panels.Length; i++){
                    if( panels[i].GetComponent<CanvasGroup>().alpha == 1 && 
                        panels[i].GetComponent<CanvasGroup>().interactable &&
                        panels[i].GetComponent<CanvasGroup>().blocksRaycasts )
                    {
                        return;
                    }
                }
            }

            GoogleMobileAdsScript.isAds = false;

        }

        
    }



    void OnDestroy(){
        GameEvent.evtGameCtrl.RemoveListener(GameType);
    }



    void Update(){
        
        for(int i = 0; i < GenerateBall.gameObj.Count; i++){
            
            GameObject go = GenerateBall.gameObj[i].gameObject;
            // Layer 16 objects are skipped. Any other ball with y in [1.8, 2.6) raises the
            // warning: y 2.0 sends true, y 2.6 does not.
            if(go.gameObject.layer != 16){
                if(go.transform.position.y >= 1.8f && go.transform.position.y < 2.6f){
                    GameEvent.deadAni.Invoke(true, position);
                    return;
                }
            }
        }
        
        // Sent on every frame with no ball in the band, so listeners get false repeatedly rather
        // than once.
        GameEvent.deadAni.Invoke(false, position);
    }


    /// <summary>
    /// Only home has an effect here; the other states are listed with no action.
    /// </summary>
    void GameType(GameProcess type){

        switch (type){
            case GameProcess.home:
                go.SetActive(true);
                break;

            case GameProcess.start:
            case GameProcess.play:
            case GameProcess.gaming:
            case GameProcess.stop:
            case GameProcess.go:
            case GameProcess.over:
            break;
        }
    }
}
