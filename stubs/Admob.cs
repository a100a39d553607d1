// Stand-in for the ad plug-in (com.microeyes.admob): ads are a service that is not rebuilt here and
// nothing goes to a network. A banner records its place and state; the loaded answer comes on a
// later frame, as a network's would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.microeyes.admob
{
    public enum EPosition { HORIZONTAL_CENTER_TOP, TITLE_BAR }

    public static class AdmobManager
    {
        /// <summary>The ads prepared so far, by id.</summary>
        public static readonly Dictionary<string, BannerAd> Ads = new Dictionary<string, BannerAd>();

        /// <summary>The one ad kept for that id.</summary>
        public static T Prepare<T>(string id) where T : BannerAd, new()
        {
            if (!Ads.ContainsKey(id)) Ads[id] = new T { id = id };
            return (T)Ads[id];
        }
    }

    public class BannerAd
    {
        internal string id;
        EPosition horizontal, vertical;

        public string AdUnitId;
        public string State = "prepared";

        public event Action<string> OnAdLoaded;

        public void SetPosition(EPosition horizontal, EPosition vertical)
        {
            this.horizontal = horizontal;
            this.vertical = vertical;
        }

        public void Create() => State = "created";

        public void Load()
        {
            State = "loading";
            Host.Later(() =>
            {
                State = "loaded";
                OnAdLoaded?.Invoke(id);
            });
        }

        public void Show() => State = "shown";

        public override string ToString() => $"{id} ({AdUnitId}) at {horizontal} {vertical}: {State}";
    }
}
