// Stand-in for the ad service (UnityEngine.Advertisements): an ad is ready while the device is online,
// and showing one prints that it played.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => Application.internetReachability != NetworkReachability.NotReachable;

        public static void Show() => Console.WriteLine("ad played");
    }
}
