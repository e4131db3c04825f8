/*
 * Holds project-wide settings in a ScriptableObject loaded by name from Resources, with a fresh
 * instance as fallback. It keeps a list of per-target records holding service-check, FAQ and
 * coupon URLs, plus a selected index into that list. current returns the record at that index.
 * Setting the list or the index calls SettingsChanged only when the value differs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CDSettingInfo
{
    public string name = "-name-";
    public string udwServiceCheck = "http://~~";
    public string udwFaq = "http://~~";
    public string udwCoupon = "http://~~";

    public override string ToString ()
    {
        // Concatenates all four fields with no separator.
        return name + udwServiceCheck + udwFaq + udwCoupon;
    }
}

[Serializable]
public class MovieInfo
{
    public string filename = string.Empty;
    public bool embeded = true;
}

public class CDSettings : ScriptableObject
{
    private const string __settingsAssetName = "CubicarSettings";
    private const string __settingsPath = "Unit5/Resources";
    private const string __settingsAssetExtension = ".asset";
    
    static CDSettings __instance;
    public bool testAnalytics = false;
    [SerializeField] int __selectedTargetIdx;
    public TYPE_SOCIAL_FRIEND friendSocial = TYPE_SOCIAL_FRIEND.facebook;
    public TYPE_ANALYTICS analytics = TYPE_ANALYTICS.fabric;
    [SerializeField]
    List< CDSettingInfo > __settings = new List< CDSettingInfo >();


    [SerializeField]
    public MovieInfo introMovie = new MovieInfo();

    [SerializeField]
    public MovieInfo cutSceneMovie = new MovieInfo();

    public string version = "0.0.0";
    public string bundleNo = "0";
    public bool xignCode = false;

    public static CDSettings instance
    {
        get {
            if( __instance == null )
            {
                // Loaded once and cached in __instance; a missing asset yields a new instance with
                // field defaults.
                __instance = Resources.Load( __settingsAssetName ) as CDSettings;
                if( __instance == null )
                {
                    __instance = ScriptableObject.CreateInstance< CDSettings >();
                }
            }
            return __instance;
        }
    }

    public static CDSettingInfo current
    {
        get
        {
            // Indexes settings by the selected target, so index 2 returns the third record.
            return instance.settings[instance.selectedTargetIdx];
        }
    }

    public int selectedTargetIdx
    {
        get
        {
            return __selectedTargetIdx;
        }
    }

    public static void SettingsChanged()
    {
    }

    public List< CDSettingInfo > settings
    {
        get
        {
            return __settings;
        }

        set
        {
            // Compares by reference, so assigning the same list object does nothing.
            if( __settings != value )
            {
                __settings = value;
                SettingsChanged();
            }
        }
    }

    public static string versionString
    {
        get;
        set;
    }

    public void SetBuildTarget( int _idx )
    {
        // Reselecting the current index does nothing.
        if( __selectedTargetIdx != _idx )
        {
            __selectedTargetIdx = _idx;
            SettingsChanged();
        }
    }
}
