// Stand-in for the Firebase app, anonymous sign-in and the editor database URL setting.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { }
    }
}

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public string DisplayName { get; } = "";
        public string UserId { get; } = Guid.NewGuid().ToString("N").Substring(0, 28);
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            CurrentUser = CurrentUser ?? new FirebaseUser();
            return Task.FromResult(CurrentUser);
        }
    }
}
