// Stand-in for the Google Play Games plugin: video capture is never supported or available here.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public VideoClient Video { get; } = new VideoClient();
    }

    public class VideoClient
    {
        public bool IsCaptureSupported()
        {
            Debug.Log("Play Games: video capture is not supported");
            return false;
        }

        public void IsCaptureAvailable(VideoCaptureMode mode, Action<ResponseStatus, bool> callback)
        {
            // The callback runs before this method returns, with NotAvailable and false for any
            // mode; the plugin asks the Play Games service instead.
            callback(ResponseStatus.NotAvailable, false);
        }

        public void ShowCaptureOverlay()
        {
            Debug.Log("Play Games: capture overlay is not available");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum VideoCaptureMode
    {
        File,
    }

    public enum ResponseStatus
    {
        Success,
        NotAvailable,
    }

    public static class CommonTypesUtil
    {
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            return status == ResponseStatus.Success;
        }
    }
}
