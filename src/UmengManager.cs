using UnityEngine;

public class UmengManager : MonoBehaviour
{
	private bool isPause = true;

    void Awake(){
        // Kept across scene loads so later pause and quit events are still reported.
        DontDestroyOnLoad (gameObject.transform.gameObject);
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);
    }

    void OnApplicationPause()
    {
        // isPause starts true, so the first call reports a pause and each later call alternates.
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
        isPause = !isPause;
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
