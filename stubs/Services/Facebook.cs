// Stand-in for the Facebook SDK for Unity: Init and ActivateApp, and the two share dialogs, which
// print what would be posted and report a successful post. There is no sign-in service here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result);

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        private AccessToken()
        {
        }

        // Nobody is ever signed in.
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class FB
    {
        private static int posts;

        private class ShareResult : IShareResult
        {
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public string PostId { get; set; }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInit)
        {
            // Init finishes at once and calls onInit before it returns, whereas the real SDK
            // initializes asynchronously and calls onInit later.
            IsInitialized = true;
            if (onInit != null)
            {
                onInit();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: app activated");
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("Facebook: would post to the feed: " + linkName + " / " + linkCaption + " / " + linkDescription + " / link " + link + " / picture " + picture);
            Succeed(callback);
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("Facebook: would share the link: " + contentTitle + " / " + contentDescription + " / link " + contentURL + " / photo " + photoURL);
            Succeed(callback);
        }

        private static void Succeed(FacebookDelegate<IShareResult> callback)
        {
            posts++;
            if (callback != null)
            {
                // The callback runs before FeedShare or ShareLink returns, and it never reports a
                // cancel or an error. The real SDK calls it only after the user leaves the share
                // dialog.
                callback(new ShareResult { Cancelled = false, Error = null, PostId = "post_" + posts });
            }
        }

        // Back to a fresh launch: not initialized, no posts.
        internal static void Reset()
        {
            IsInitialized = false;
            posts = 0;
        }
    }
}
