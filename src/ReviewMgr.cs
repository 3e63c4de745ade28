/*
 * Opens this app's store page, built from its application identifier, through the platform.
 */
using UnityEngine;

public class ReviewMgr : SingletonMonoBehaviour<ReviewMgr> {
    [SerializeField]
    string appleId = "YOUR_APPLE_APP_ID";
    public void Request()
    {
        var url = "market://details?id=" + Application.identifier;
        Application.OpenURL(url);
    }
}
