// Stand-in for the Windows Phone 8 native plug-in's parts that the game's scripts call: its event
// dispatcher (UnionAssets.FLE.EventDispatcher), the device's preloader popup (WP8PopUps.PopUp),
// the base of its preview screens (WPNFeaturePreview) and its in-app store
// (WP8InAppPurchasesManager, WP8ProductTemplate, WP8PurchaseCodes). The device UI and the store are
// not rebuilt: the popup only keeps whether it shows, and the store sells nothing; its product list
// is empty unless a test's own call fills it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
    public class EventDispatcher : MonoBehaviour
    {
        readonly Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

        public void addEventListener(string eventName, Action<object> listener)
        {
            if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<Action<object>>();
            listeners[eventName].Add(listener);
        }

        public void dispatch(string eventName) { dispatch(eventName, null); }

        public void dispatch(string eventName, object data)
        {
            List<Action<object>> found;
            if (!listeners.TryGetValue(eventName, out found)) return;
            foreach (Action<object> listener in found.ToArray()) listener(data);
        }
    }
}

namespace WP8PopUps
{
    public class PopUp
    {
        public static bool PreLoaderShown { get; private set; }
        public static void ShowPreLoader(int delay) { PreLoaderShown = true; }
        public static void HidePreLoader() { PreLoaderShown = false; }
    }
}

public class WPNFeaturePreview : MonoBehaviour { }

public class WP8ProductTemplate { }

public enum WP8PurchaseCodes { SUCCSESS, FAILED }

public class WP8InAppPurchasesManager
{
    public static readonly WP8InAppPurchasesManager instance = new WP8InAppPurchasesManager();
    public readonly List<WP8ProductTemplate> products = new List<WP8ProductTemplate>();
}
