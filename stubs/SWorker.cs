// Stand-in for SocialWorker, the device share sheet: logs what would be posted.
namespace SWorker
{
    public static class SocialWorker
    {
        public static string LastPost;

        public static void PostTwitter(string message, string url, string imagePath)
        {
            LastPost = message + " " + url + " " + imagePath;
            UnityEngine.Debug.Log("Share sheet: " + LastPost);
        }
    }
}
