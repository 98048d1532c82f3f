using UnityEngine;

public class UmengManager : MonoBehaviour
{
	private bool isPause = true;

    void Awake(){
        // Kept across scene loads so later pause and quit events are still reported.
        DontDestroyOnLoad (gameObject.transform.gameObject);
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // The engine says whether the app is pausing or resuming: a pause is reported when it
        // pauses, a resume when it runs again.
        isPause = pauseStatus;
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
