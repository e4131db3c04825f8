/*
 * Maps scenes and prefab names to asset bundle names. The mapping comes from a settings asset
 * loaded through Resources. A lazily created singleton holds a serialized list of entries, each
 * with a bundle name, a download flag and a bit set of scenes. GetBundles turns a TYPE_SCENE into
 * one BundleScene bit and collects every entry whose scenes include it. For lobby, tutorial and
 * game scenes it also appends bundles for the player's car and pet, and in adventure for the
 * current chapter. GetBundleName matches a prefab name against the area, world and game patterns
 * and caches each answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class AssetBundleSettings : ScriptableObject
{
    public static class BundleSceneUtil
    {
        /// <summary>
        /// Has is true only when every bit of _b is set in _a. With _a = Lobby|GameRace (72),
        /// Has(_a, Lobby) gives 72 &amp; 8 = 8 and is true, and an empty _b (0) always counts as
        /// present.
        /// </summary>
        public static BundleScene Set(BundleScene _a, BundleScene _b)
        {
            return _a | _b;
        }

        public static BundleScene Unset(BundleScene _a, BundleScene _b)
        {
            // Clears the bits of _b, so Unset(72, Lobby) is 72 & ~8 = 64, leaving GameRace.
            return _a & ~_b;
        }

        public static bool Has(BundleScene _a, BundleScene _b)
        {
            return (_a & _b) == _b;
        }

        public static BundleScene Toogle(BundleScene _a, BundleScene _b)
        {
            return _a ^ _b;
        }
    }

    /// <summary>
    /// Each scene owns one bit, so one entry's scenes field can mark a bundle for several scenes at
    /// once.
    /// </summary>
    [Flags]
    public enum BundleScene
    {
        Splash  = 1 << 0,
        Intro   = 1 << 1,
        Title   = 1 << 2,
        Lobby   = 1 << 3,
        Tutorial = 1 << 4,
        GameAdventure = 1 << 5,
        GameRace = 1 << 6,
        GameCrazy = 1 << 7
    }

    [Serializable]
    public struct BundleSetting
    {
        public string bundleName;
        public bool download;
        public BundleScene scenes;
    }

    private const string ASSET_PATH   = "Unit5/Resources";
    private const string ASSET_NAME   = "AssetBundleSettings";
    private const string ASSET_EXTENSION = ".asset";

    private static AssetBundleSettings __instance;

    [SerializeField]
    private List<BundleSetting> bundleSettings;

    /// <summary>
    /// Holds prefab-to-bundle answers for GetBundleName, created with capacity 150; misses are
    /// stored too.
    /// </summary>
    private LRUCache<string, string> bundleNameCache = new LRUCache<string, string>( 150 );
    private MatchCollection          matched;

    public static AssetBundleSettings instance
    {
        get
        {
            if( __instance == null)
            {
                // Loads by asset name from any Resources folder; if none is found, a new in-memory
                // instance is made that carries no entries from an asset.
                __instance = Resources.Load( ASSET_NAME ) as AssetBundleSettings;

                if (__instance == null)
                {
                    __instance = CreateInstance<AssetBundleSettings>();
                }
            }

            return __instance;
        }
    }

    public bool IsDownloadNeeded( string _abName )
    {
        // Returns the download flag of the first entry with this exact name; a name with no entry
        // yields false.
        BundleSetting? bundleSetting = bundleSettings.Find( _info => _info.bundleName == _abName );

        return bundleSetting == null ? false : bundleSetting.Value.download;
    }

    public List<string> GetBundles( TYPE_SCENE _type )
    {
        // Lobby is the fallback bit when _type matches none of the cases below.
        BundleScene scene = BundleScene.Lobby;
        switch (_type)
        {
            case TYPE_SCENE.Splash:         scene = BundleScene.Splash;         break;
            case TYPE_SCENE.Intro:          scene = BundleScene.Intro;          break;
            case TYPE_SCENE.Title:          scene = BundleScene.Title;          break;
            case TYPE_SCENE.Lobby:          scene = BundleScene.Lobby;          break;
            case TYPE_SCENE.Tutorial:       scene = BundleScene.Tutorial;       break;
            case TYPE_SCENE.GameAdventure:  scene = BundleScene.GameAdventure;  break;
            case TYPE_SCENE.GameRace:       scene = BundleScene.GameRace;       break;
            case TYPE_SCENE.GameCrazy:      scene = BundleScene.GameCrazy;      break;
        }
        // Reads the shared instance's list rather than this object's.
        List<string> bundles = (from _info in instance.bundleSettings
                               where BundleSceneUtil.Has( _info.scenes, scene )
                                select _info.bundleName).ToList();

        switch (_type)
        {
            case TYPE_SCENE.Tutorial:
            case TYPE_SCENE.Lobby:
            case TYPE_SCENE.GameAdventure:
            case TYPE_SCENE.GameRace:
            case TYPE_SCENE.GameCrazy:
                // Adds car and pet bundles by model id, skipping either one that is null.
                if (G.ME != null)
                {
                    if (G.ME.car != null)
                    {
                        bundles.Add(GetCarBundleName(G.ME.car.mid));    
                    }

                    if (G.ME.pet != null)
                    {
                        bundles.Add(GetPetBundleName(G.ME.pet.mid));
                    }
                }

                if (_type == TYPE_SCENE.GameAdventure)
                {
                    if (G.chapterId > 0)
                    {
                        var bundleId = Singleton<TableStage>.instance.GetChapterInfo(G.chapterId).bundle;
                        // A chapter whose table entry has bundle 0 uses its own id. Chapter 3 with
                        // bundle 0 adds areakit/area3, worldkit/world3 and gamekit/game3.
                        if (bundleId == 0)
                        {
                            bundleId = G.chapterId;
                        }

                        bundles.Add(string.Format("areakit/area{0}", bundleId));
                        bundles.Add(string.Format("worldkit/world{0}", bundleId));
                        bundles.Add(string.Format("gamekit/game{0}", bundleId));
                    }
                }
                break;
        }

        return bundles;
    }

    public string GetBundleName( string _prefab )
    {
        if( bundleNameCache.Has( _prefab ) )
            return bundleNameCache[_prefab];

        // The first matching pattern wins, tried as area, then world, then game. int.Parse drops
        // leading zeros, so a captured "012" yields areakit/area12.
        matched = Constants.REGEX_AREA_KIT.Matches( _prefab );
        if( matched.Count > 0)
        {
            return bundleNameCache.Add( _prefab, "areakit/area" + int.Parse( matched[0].Groups[1].ToString() ) );
        }

        matched = Constants.REGEX_WORLD_KIT.Matches( _prefab );
        if( matched.Count > 0)
        {
            return bundleNameCache.Add( _prefab, "worldkit/world" + int.Parse( matched[0].Groups[1].ToString() ) );
        }

        matched = Constants.REGEX_GAME_KIT.Matches( _prefab );
        if( matched.Count > 0)
        {
            return bundleNameCache.Add( _prefab, "gamekit/game" + int.Parse( matched[0].Groups[1].ToString() ) );
        }

        // Names matching no pattern are cached as an empty string, so repeat calls skip the regex
        // work.
        return bundleNameCache.Add( _prefab, string.Empty );
    }

    public string GetUnitBundleName( string _prefab )
    {
        // Same lookup for car then pet patterns, but these results are not cached.
        matched = Constants.REGEX_CAR_KIT.Matches( _prefab );
        if( matched.Count > 0)
        {
            return "carkit/car" + int.Parse( matched[0].Groups[1].ToString() );
        }

        matched = Constants.REGEX_PET_KIT.Matches( _prefab );
        if( matched.Count > 0)
        {
            return "petkit/pet" + int.Parse( matched[0].Groups[1].ToString() );
        }

        return string.Empty;
    }

    public string GetCarBundleName( int _mid )
    {
        return "carkit/car" + _mid;
    }

    public string GetPetBundleName( int _mid )
    {
        return "petkit/pet" + _mid;
    }
}
