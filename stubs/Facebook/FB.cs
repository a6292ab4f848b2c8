// Stand-in for the Facebook SDK (Facebook.Unity): initializes at once; a share is printed and calls back as posted.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public interface IResult { string Error { get; } bool Cancelled { get; } }
    public interface IShareResult : IResult { string PostId { get; } }

    public static class FB
    {
        static int posts;
        public static bool IsInitialized { get; private set; }
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }
        public static void ActivateApp() { }
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("[share] " + contentURL + " " + photoURL);
            // A share always succeeds here, with a numbered PostId and no error; the real SDK
            // shows a dialog that the user can cancel.
            if (callback != null) callback(new ShareResult { PostId = "post" + ++posts });
        }

        class ShareResult : IShareResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public string PostId { get; set; }
        }
    }
}
