/*
 * Keeps a local user record and sends its data to Firebase Realtime Database. Start loads the
 * saved user or creates one with a short random id, signs in anonymously if needed, and caches the
 * root reference. Each send needs a user. It refreshes the user, goes online, adds a server
 * timestamp to the JSON, writes under a path keyed by uid, and goes offline once the write task
 * finishes. Claiming a present reads present/uid; if the present is unclaimed, it marks it
 * received and then credits the points, on the captured synchronization context.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Firebase;
using Firebase.Database;
using Firebase.Auth;
using Firebase.Unity.Editor;
using UnityEngine;


public class FirebaseMgr : SingletonMonoBehaviour<FirebaseMgr>
{
    public User user;
    /// <summary>
    /// Only FirstBanCheck sets this.
    /// </summary>
    bool banned;

    Firebase.Auth.FirebaseAuth auth;
    Firebase.Auth.FirebaseUser firebaseUser;
    DatabaseReference reference;
    /// <summary>
    /// Lets FirstBanCheck run once per instance.
    /// </summary>
    private bool firstConnect = true;

    bool CheckAuthed
    {
        get { return auth.CurrentUser != null; }
    }

    bool CheckExistUser
    {
        get { return user != null; }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (ES2.Exists(SaveMgr.USER))
        {
            user = ES2.Load<User>(SaveMgr.USER);
        }
        else
        {
            Initialize();
        }

        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance,
            "https://YOUR_FIREBASE_PROJECT_ID.firebaseio.com/");
        // The auth instance must be set before Auth reads CurrentUser.
        auth = FirebaseAuth.DefaultInstance;
        Auth();
        reference = FirebaseDatabase.DefaultInstance.RootReference;
    }

    public string ShowUesrID()
    {
        if (user != null)
        {
            return user.uid.ToString();
        }

        return "Not found";
    }

    /// <summary>
    /// Does nothing when already signed in; failures are only logged, and firebaseUser stays unset.
    /// </summary>
    private void Auth()
    {
        if (CheckAuthed)
        {
            return;
        }

        auth.SignInAnonymouslyAsync().ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Debug.LogError("SignInAnonymouslyAsync was canceled.");
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
                return;
            }

            firebaseUser = task.Result;
            Debug.LogFormat("User signed in successfully: {0} ({1})",
                firebaseUser.DisplayName, firebaseUser.UserId);
        });
    }


    public void Initialize()
    {
        user = new User();
        // A GUID's 16 bytes encode to 24 Base64 characters. The '/', '+' and '=' characters are
        // stripped, and the first seven that remain become the uid.
        var modifiedBase64 = Regex.Replace(
            Convert.ToBase64String(Guid.NewGuid().ToByteArray()), "[/+=]", string.Empty);
        user.uid = modifiedBase64.Substring(0, 7);
        SaveMgr.Instance.SaveUser();
    }

    public Task SendUserData(bool doOffline = true)
    {
        // Returns null rather than a task when no user exists, so callers must check before
        // waiting on it.
        if (!CheckExistUser)
        {
            return null;
        }
        user.Set();
        FirebaseDatabase.DefaultInstance.GoOnline();
        var json = AddTimestampJson(JsonUtility.ToJson(user));
        // The reference is fetched lazily if Start has not set it yet.
        if (reference == null)
        {
            reference = FirebaseDatabase.DefaultInstance.RootReference;
        }

        // SetRawJsonValueAsync replaces the whole export/uid node with this user's JSON.
        var task = reference.Child("export").Child(user.uid).SetRawJsonValueAsync(json);
        // Every outcome, whether canceled, faulted or completed, takes the connection offline.
        task.ContinueWith(t =>
        {
            if (task.IsCanceled)
            {
                Debug.LogError("canceled.");
                FirebaseDatabase.DefaultInstance.GoOffline();
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError(" an error: " + task.Exception);
                FirebaseDatabase.DefaultInstance.GoOffline();
                return;
            }

            if (t.IsCompleted)
            {
                FirebaseDatabase.DefaultInstance.GoOffline();
            }
        });

        return task;
    }

    public void SendPurchase(PurchaseInfo purchase)
    {
        if (!CheckExistUser)
        {
            return;
        }

        user.Set();
        purchase.user = user;
        FirebaseDatabase.DefaultInstance.GoOnline();
        var json = AddTimestampJson(JsonUtility.ToJson(purchase));
        if (reference == null)
        {
            reference = FirebaseDatabase.DefaultInstance.RootReference;
        }

        // Push generates a new time-ordered key, so each purchase is stored as its own child
        // instead of overwriting earlier ones.
        var key = reference.Child("purchase").Child(user.uid).Push().Key;
        var task = reference.Child("purchase").Child(user.uid).Child(key).SetRawJsonValueAsync(json);
        task.ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                print("WritePurchase Finish");
                FirebaseDatabase.DefaultInstance.GoOffline();
            }
        });
    }

    public void SendStacktraceFromBackup(string str)
    {
        if (!CheckExistUser)
        {
            return;
        }

        user.Set();
        FirebaseDatabase.DefaultInstance.GoOnline();
        if (reference == null)
        {
            reference = FirebaseDatabase.DefaultInstance.RootReference;
        }

        // Wraps the backup error text together with the user before it is sent.
        var info = new RestoreInfo();
        info.user = user;
        info.error = str;
        var json = AddTimestampJson(JsonUtility.ToJson(info));
        var key = reference.Child("backup").Child(user.uid).Push().Key;
        var task = reference.Child("backup").Child(user.uid).Child(key).SetRawJsonValueAsync(json);
        task.ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                FirebaseDatabase.DefaultInstance.GoOffline();
            }
        });
    }

    public void FirstBanCheck()
    {
        if (!firstConnect)
        {
            return;
        }

        firstConnect = false;

        DatabaseReference banRef = FirebaseDatabase.DefaultInstance.GetReference("setting/ban");
        banRef.GetValueAsync().ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Debug.LogError("canceled.");
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError(" an error: " + task.Exception);
                return;
            }

            if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                banned = (bool) snapshot.Value;
            }
        });
    }


    public void CheckPresent(GameObject block)
    {
        block.SetActive(true);
        // The block overlay stays visible during the request. Every outcome here or in
        // ReceivePresent hides it again.
        DatabaseReference presentRef = FirebaseDatabase.DefaultInstance.GetReference("present/" + user.uid);
        presentRef.GetValueAsync().ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Debug.LogError("canceled.");
                block.SetActive(false);
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError(" an error: " + task.Exception);
                block.SetActive(false);
                return;
            }

            if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                if (!snapshot.Exists)
                {
                    NortificationMgr.Instance.Nortify("Not found");
                    block.SetActive(false);
                    return;
                }

                // A missing or non-boolean flag counts as taken.
                var received = snapshot.Child("received").Value as bool? ?? true;
                if (!received)
                {
                    // Convert.ToInt64 accepts whichever numeric type the database value arrives
                    // as, and the result is then narrowed to int.
                    var longPoint = Convert.ToInt64(snapshot.Child("val").Value);
                    var point = (int) longPoint;
                    ReceivePresent(block, point);
                }
                else
                {
                    NortificationMgr.Instance.Nortify("Not found");
                    block.SetActive(false);
                }
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Writes received = true first and credits the points only after that write succeeds, so a
    /// failed write grants nothing.
    /// </summary>
    public void ReceivePresent(GameObject block, int point)
    {
        var t = FirebaseDatabase.DefaultInstance.GetReference("present/" + user.uid).Child("received")
            .SetValueAsync(true);
        t.ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Debug.LogError("canceled2.");
                block.SetActive(false);
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError(" an error2: " + task.Exception);
                block.SetActive(false);
                return;
            }

            if (task.IsCompleted)
            {
                GameMgr.Instance.AddPoint(point);
                SaveMgr.Instance.SavePoint();
                NortificationMgr.Instance.Nortify($"Get:{point}");
                SettingMgr.Instance.ShowPoint();
                block.SetActive(false);
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Drops the final '}' and appends a field holding the ".sv" placeholder, which the database
    /// replaces with server time. For example, {"a":1} becomes {"a":1 , "timestamp": {".sv" :
    /// "timestamp"} }. The input must end in '}'.
    /// </summary>
    private string AddTimestampJson(string json)
    {
        const string timestamp = " , \"timestamp\": {\".sv\" : \"timestamp\"} } ";
        return json.Substring(0, json.Length - 1) + timestamp;
    }
}
