using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/AdsData", order = 1)]
public class AdsData : ScriptableObject
{
    [Header("IDs of Android Ad units")]
    public PlatformSpecific Android;

    [Header("IDs of IOS Ad units")]
    public PlatformSpecific IOS;

    public PlatformSpecific GetPlatformCredentials()
    {
#if UNITY_IOS

        return IOS;
#endif    
       return Android;
    }

    [Serializable]
    public class PlatformSpecific
    {
        public string AppID;
        public string InterstialID;
        public string BannerID;
        public string RewardedID;
    }
}
