/*
 * Persists settings, profile data, social flags and game progress through EncryptedPlayerPrefs,
 * exposed as static properties in the nested Setting, User, Social and Game classes. Most
 * properties read and write a single key named after their group and property, such as
 * Setting.sfxVolume, so the stored data lives under those strings rather than in fields. Clear
 * writes defaults into a fixed subset of these keys. The tutorial, new-car and new-pet helpers
 * copy a stored array into a list, change the list and write the whole array back.
 */
using UnityEngine;

public class UserStorage
{
    /// <summary>
    /// Used by Clear and also as the read fallback of the volume properties.
    /// </summary>
    private const float DEFAULT_BGM_VOLUME = 1f;
    private const float DEFAULT_SFX_VOLUME = 1f;

    /// <summary>
    /// Without an initializer this is 0f, so the four quality levels are evenly spaced at 0, 1/3,
    /// 2/3 and 1.
    /// </summary>
    public static readonly float QUALITY_VERY_LOW;
    public static readonly float QUALITY_LOW = 1f / 3f;
    public static readonly float QUALITY_NORMAL = 2f / 3f;
    public static readonly float QUALITY_HIGH = 1f;

    /// <summary>
    /// -1 marks that GetDefaultGameQuality has not yet filled this cache.
    /// </summary>
    private static float defaultGameQuality = -1f;

    public static bool IsStructChanged ()
    {
        // Reads Setting.push as an int with fallback -1 and reports true only when that fallback
        // comes back; the push property itself writes this key through SetBool.
        return EncryptedPlayerPrefs.GetInt ("Setting.push", -1) == -1;
    }

    /// <summary>
    /// Writes only the keys below; hasSeenIntro, fps, preload, video, photo, curLanguage,
    /// GameCenterNotWork, didStoragePermissionRequest, the Social keys, unlockCrazyList and the
    /// league keys keep their stored values.
    /// </summary>
    public static void Clear ()
    {
        // Setting
        Setting.clientVersion = CDSettings.instance.version;
        Setting.dataVersion = 0;
        Setting.l10nVersion = 0;
        // These setters dispatch volume change events through G, so Clear notifies listeners;
        // gameQuality dispatches only when the stored value differs.
        Setting.sfxVolume = DEFAULT_SFX_VOLUME;
        Setting.bgmVolume = DEFAULT_BGM_VOLUME;
        Setting.gameQuality = GetDefaultGameQuality ();
        Setting.disableGfx = false;
        // Stores the PUBLIC and GAME bits together as one int.
        Setting.smsStatus = (int)TYPE_SMS_STATUS.PUBLIC |
            (int)TYPE_SMS_STATUS.GAME;
        Setting.push = true;
        Setting.pushNight = true;
        Setting.publicStatus = (int)TYPE_PUBLIC.PROFILE;
        // User
        User.isFirstRun = true;
        User.userId = string.Empty;
        User.name = string.Empty;
        User.faceUrl = string.Empty;
        // Game
        Game.lastEnteredChapterId = -1;
        Game.openedChapterIds = new int[0];
        Game.lastPlayedStageId = 0;
        Game.lastPlacedStageId = 0;
        Game.lastPlacedCrazyChapterID = 0;
        Game.lobbyPopupData = string.Empty;
        // Booster
        Game.boosterLockAdv = new int[(int)TYPE_ADVENTURE_ITEM.TIME + 1];
        Game.boosterLockCrazy = new int[(int)TYPE_ADVENTURE_ITEM.TIME + 1];
        Game.boosterLockRace = new int[(int)TYPE_ADVENTURE_ITEM.TIME + 1];
        // Quest
        Game.closedQuests = new int[0];

        Game.tutorial = new string[0];
        Game.newCars = new int[0];
        Game.newPets = new int[0];
    }

    public static void Clear (string _name, string _faceUrl)
    {
        // Clear runs first because it blanks name and faceUrl; running it later would erase the
        // supplied values.
        Clear ();
        // User
        User.name = _name;
        User.faceUrl = _faceUrl;
    }

    public static bool HasKey_Tutorial (int _id)
    {
        return HasKey_Tutorial (_id.ToString ());
    }

    public static bool HasKey_Tutorial (string _id)
    {
        // Searches a freshly read array; each access to Game.tutorial reads the key again.
        return System.Array.IndexOf (Game.tutorial, _id) > -1;
    }

    public static void SetKey_Tutorial (int _id)
    {
        SetKey_Tutorial (_id.ToString ());
    }

    public static void SetKey_Tutorial (string _id)
    {
        // Appends without a presence check, so a second call stores the id twice; HasKey_Tutorial
        // still gives the same answer.
        Game.tutorial = new System.Collections.Generic.List<string>(Game.tutorial) {
            _id
        }.ToArray ();
    }

    public static bool HasKey_NewCars (int _id)
    {
        return System.Array.IndexOf (Game.newCars, _id) > -1;
    }

    public static void SetKey_NewCars (int _id)
    {
        // The presence check keeps each id at most once, which DelKey_NewCars relies on because
        // List.Remove drops only the first match.
        if (HasKey_NewCars (_id))
            return;

        Game.newCars = new System.Collections.Generic.List<int> (Game.newCars) {
            _id
        }.ToArray ();
    }

    public static void DelKey_NewCars (int _id)
    {
        if (!HasKey_NewCars (_id))
            return;

        System.Collections.Generic.List<int> newInts = new System.Collections.Generic.List<int> (Game.newCars);
        newInts.Remove (_id);

        Game.newCars = newInts.ToArray ();
    }

    public static bool HasKey_NewPets (int _id)
    {
        return System.Array.IndexOf (Game.newPets, _id) > -1;
    }

    public static void SetKey_NewPets (int _id)
    {
        // Follows the car helpers: no duplicates are stored, so the single Remove in
        // DelKey_NewPets clears the id.
        if (HasKey_NewPets (_id))
            return;

        Game.newPets = new System.Collections.Generic.List<int> (Game.newPets) {
            _id
        }.ToArray ();
    }

    public static void DelKey_NewPets (int _id)
    {
        if (!HasKey_NewPets (_id))
            return;

        System.Collections.Generic.List<int> newInts = new System.Collections.Generic.List<int> (Game.newPets);
        newInts.Remove (_id);
        Game.newPets = newInts.ToArray ();
    }

    private static float GetDefaultGameQuality ()
    {
        // The cache is filled once with QUALITY_HIGH and returned on later calls; it feeds both
        // Clear and the gameQuality fallback.
        if (defaultGameQuality == -1f) {
            defaultGameQuality = QUALITY_HIGH;
        }

        return defaultGameQuality;
    }

    /// <summary>
    /// Device settings. Most properties map to a Setting.* key, but curLanguage goes to
    /// LanguageControl and pushStatus to push and pushNight. Changing a key string leaves values
    /// saved under the old key unread.
    /// </summary>
    public static class Setting
    {
        public static bool hasSeenIntro {
            get { return EncryptedPlayerPrefs.GetBool ("Setting.hasSeenIntro"); }
            set { EncryptedPlayerPrefs.SetBool ("Setting.hasSeenIntro", value); }
        }

        public static string clientVersion {
            get { return EncryptedPlayerPrefs.GetString ("Setting.clientVersion"); }
            set { EncryptedPlayerPrefs.SetString ("Setting.clientVersion", value); }
        }

        public static int dataVersion {
            get { return EncryptedPlayerPrefs.GetInt ("Setting.dataVersion"); }
            set { EncryptedPlayerPrefs.SetInt ("Setting.dataVersion", value); }
        }

        public static int l10nVersion {
            get { return EncryptedPlayerPrefs.GetInt("Setting.l10nVersion"); }
            set { EncryptedPlayerPrefs.SetInt("Setting.l10nVersion", value); }
        }

        public static float sfxVolume {
            // The fallback applies when nothing is stored; the setter also announces the new level
            // with a ChangeSfxVolume event.
            get { return EncryptedPlayerPrefs.GetFloat ("Setting.sfxVolume", DEFAULT_SFX_VOLUME); }
            set {
                EncryptedPlayerPrefs.SetFloat ("Setting.sfxVolume", value);
                G.DispatchEvent (EventCreator.ChangeSfxVolume (value));
            }
        }

        public static float bgmVolume {
            get { return EncryptedPlayerPrefs.GetFloat ("Setting.bgmVolume", DEFAULT_BGM_VOLUME); }
            set {
                EncryptedPlayerPrefs.SetFloat ("Setting.bgmVolume", value);
                G.DispatchEvent (EventCreator.ChangeBgmVolume (value));
            }
        }

        public static float gameQuality {
            // An unset quality reads as GetDefaultGameQuality, which is 1.
            get { return EncryptedPlayerPrefs.GetFloat ("Setting.gameQuality", GetDefaultGameQuality ()); }
            set {
                // Compares with the current stored or default value; writing 1 when the quality is
                // already 1 neither stores nor dispatches.
                if (gameQuality != value) {
                    EncryptedPlayerPrefs.SetFloat ("Setting.gameQuality", value);
                    G.DispatchEvent (EventCreator.ChangeGameQuality (value));
                }
            }
        }

        public static bool disableGfx {
            get { return EncryptedPlayerPrefs.GetBool ("Setting.disableGfx", false); }
            set { EncryptedPlayerPrefs.SetBool ("Setting.disableGfx", value); }
        }

        public static int smsStatus {
            // Holds TYPE_SMS_STATUS flags combined into one int; no fallback is passed to GetInt.
            get { return EncryptedPlayerPrefs.GetInt ("Setting.smsStatus"); }
            set { EncryptedPlayerPrefs.SetInt ("Setting.smsStatus", value); }
        }

        // push num
        public static int pushStatus {
            // Combines push and pushNight into one TYPE_PUSH_STATUS value; the setter splits it
            // back into the two flags.
            get { return GetPushStatus(); }
            set {
                // ALLOW sets both flags, AM only push, PM only pushNight, and DENY neither.
                // Outside Korea, writing PM and reading back gives DENY, because only push counts
                // there.
                push = IsPush(value);
                pushNight = IsPushNight(value);
            }
        }

        public static bool push {
            // Both push flags default to true when unset, which matches what Clear writes.
            get { return EncryptedPlayerPrefs.GetBool ("Setting.push", true); }
            set { EncryptedPlayerPrefs.SetBool ("Setting.push", value); }
        }

        public static bool pushNight {
            get { return EncryptedPlayerPrefs.GetBool ("Setting.pushNight", true); }
            set { EncryptedPlayerPrefs.SetBool ("Setting.pushNight", value); }
        }

        public static bool fps {
            get {
                return false;
            }
            set { EncryptedPlayerPrefs.SetBool ("Setting.fps", value); }
        }

        public static bool preload {
            get { return EncryptedPlayerPrefs.GetBool ("Setting.preload", false); }
            set { EncryptedPlayerPrefs.SetBool ("Setting.preload", value); }
        }

        private static int GetPushStatus ()
        {
            int pushStatus = (int)TYPE_PUSH_STATUS.DENY;
            // In Korea the four combinations of push and pushNight map to ALLOW, AM, PM and DENY;
            // elsewhere pushNight is ignored and push alone chooses ALLOW or DENY.
            if (G.IsKorea()) {
                if (push && pushNight) {
                    pushStatus = (int)TYPE_PUSH_STATUS.ALLOW;
                } else if (push) {
                    pushStatus = (int)TYPE_PUSH_STATUS.AM;
                } else if (pushNight) {
                    pushStatus = (int)TYPE_PUSH_STATUS.PM;
                } else {
                    pushStatus = (int)TYPE_PUSH_STATUS.DENY;
                }
            } else {
                if (push) {
                    pushStatus = (int)TYPE_PUSH_STATUS.ALLOW;
                } else {
                    pushStatus = (int)TYPE_PUSH_STATUS.DENY;
                }
            }
            return pushStatus;
        }

        private static bool IsPush (int _pushStatus)
        {
            // Only AM and ALLOW turn push on, and only PM and ALLOW turn pushNight on; DENY or any
            // other value leaves both false.
            return (TYPE_PUSH_STATUS)_pushStatus == TYPE_PUSH_STATUS.AM ||
                TYPE_PUSH_STATUS.ALLOW == (TYPE_PUSH_STATUS)_pushStatus;
        }

        private static bool IsPushNight (int _pushStatus)
        {
            return (TYPE_PUSH_STATUS)_pushStatus == TYPE_PUSH_STATUS.PM ||
                TYPE_PUSH_STATUS.ALLOW == (TYPE_PUSH_STATUS)_pushStatus;
        }

        public static int publicStatus {
            get { return EncryptedPlayerPrefs.GetInt ("Setting.publicStatus"); }
            set { EncryptedPlayerPrefs.SetInt ("Setting.publicStatus", value); }
        }

        public static bool video {
            get { return EncryptedPlayerPrefs.GetBool ("Setting.video"); }
            set {
                    EncryptedPlayerPrefs.SetBool ("Setting.video", value);
            }
        }

        public static bool photo {
            get { return EncryptedPlayerPrefs.GetBool ("Setting.photo", false); }
            set {
                    EncryptedPlayerPrefs.SetBool ("Setting.photo", value);
            }
        }

        public static string curLanguage {
            // Delegates to LanguageControl instead of a prefs key here, so Clear leaves the
            // language alone.
            get { return LanguageControl.instance.GetCurLanguage (); }
            set { LanguageControl.instance.SetCurLanguage (value); }
        }
    }

    /// <summary>
    /// Profile strings and flags under User.* keys; Clear blanks userId, name and faceUrl and sets
    /// isFirstRun to true.
    /// </summary>
    public static class User
    {
        public static bool isFirstRun {
            get { return EncryptedPlayerPrefs.GetBool ("User.isFirstRun"); }
            set { EncryptedPlayerPrefs.SetBool ("User.isFirstRun", value); }
        }

        public static string userId {
            get { return EncryptedPlayerPrefs.GetString ("User.userId"); }
            set { EncryptedPlayerPrefs.SetString ("User.userId", value); }
        }

        public static string name {
            get { return EncryptedPlayerPrefs.GetString ("User.name"); }
            set { EncryptedPlayerPrefs.SetString ("User.name", value); }
        }

        public static string faceUrl {
            get { return EncryptedPlayerPrefs.GetString ("User.faceUrl"); }
            set { EncryptedPlayerPrefs.SetString ("User.faceUrl", value); }
        }

        public static bool GameCenterNotWork {
            get { return EncryptedPlayerPrefs.GetBool ("User.GameCenterNotWork"); }
            set { EncryptedPlayerPrefs.SetBool ("User.GameCenterNotWork", value); }
        }

        public static bool didStoragePermissionRequest {
            get { return EncryptedPlayerPrefs.GetBool ("User.didStoragePermissionRequest"); }
            set { EncryptedPlayerPrefs.SetBool ("User.didStoragePermissionRequest", value); }
        }
    }

    /// <summary>
    /// Three connection flags under Social.* keys with no fallback passed; Clear does not touch
    /// them.
    /// </summary>
    public static class Social
    {
        public static bool guestConnected {
            get { return EncryptedPlayerPrefs.GetBool ("Social.guestConnected"); }
            set { EncryptedPlayerPrefs.SetBool ("Social.guestConnected", value); }
        }

        public static bool gameConnected {
            get { return EncryptedPlayerPrefs.GetBool ("Social.gameConnected"); }
            set { EncryptedPlayerPrefs.SetBool ("Social.gameConnected", value); }
        }

        public static bool friendConnected {
            get { return EncryptedPlayerPrefs.GetBool ("Social.friendConnected"); }
            set { EncryptedPlayerPrefs.SetBool ("Social.friendConnected", value); }
        }
    }

    /// <summary>
    /// Progress and UI state under Game.* keys. Arrays are stored only through their setters, so an
    /// edited array must be assigned back before it is saved.
    /// </summary>
    public static class Game
    {
        public static int lastEnteredChapterId {
            get { return EncryptedPlayerPrefs.GetInt ("Game.lastEnteredChapterId", 1); }
            set { EncryptedPlayerPrefs.SetInt ("Game.lastEnteredChapterId", value); }
        }

        public static int[] openedChapterIds {
            get { return EncryptedPlayerPrefs.GetIntArray ("Game.openedChapterIds"); }
            set { EncryptedPlayerPrefs.SetIntArray ("Game.openedChapterIds", value); }
        }

        public static int lastPlayedStageId {
            // lastPlayedStageId and lastPlacedStageId fall back to 1 when unset, but Clear stores
            // 0 in both.
            get { return EncryptedPlayerPrefs.GetInt ("Game.lastPlayedStageId", 1); }
            set { EncryptedPlayerPrefs.SetInt ("Game.lastPlayedStageId", value); }
        }

        public static int lastPlacedStageId {
            get { return EncryptedPlayerPrefs.GetInt ("Game.lastPlacedStageId", 1); }
            set { EncryptedPlayerPrefs.SetInt ("Game.lastPlacedStageId", value); }
        }

		public static int lastPlacedCrazyChapterID {
			get { return EncryptedPlayerPrefs.GetInt ("Game.lastPlacedCrazyChapterID", 0); }
			set { EncryptedPlayerPrefs.SetInt ("Game.lastPlacedCrazyChapterID", value); }
		}

        public static string lobbyPopupData {
            get { return EncryptedPlayerPrefs.GetString ("Game.lobbyPopupData"); }
            set { EncryptedPlayerPrefs.SetString ("Game.lobbyPopupData", value); }
        }

        public static int[] boosterLockAdv {
            // Reads with fallback element 0 and length TIME + 1, the same shape that Clear writes.
            get { return EncryptedPlayerPrefs.GetIntArray ("Game.boosterLockAdv", 0, (int)(TYPE_ADVENTURE_ITEM.TIME + 1)); }
            set { EncryptedPlayerPrefs.SetIntArray ("Game.boosterLockAdv", value); }
        }

        public static int[] boosterLockCrazy {
            get { return EncryptedPlayerPrefs.GetIntArray ("Game.boosterLockCrazy", 0, (int)TYPE_ADVENTURE_ITEM.TIME + 1); }
            set { EncryptedPlayerPrefs.SetIntArray ("Game.boosterLockCrazy", value); }
        }

        public static int[] boosterLockRace {
            get { return EncryptedPlayerPrefs.GetIntArray ("Game.boosterLockRace", 0, (int)TYPE_ADVENTURE_ITEM.TIME + 1); }
            set { EncryptedPlayerPrefs.SetIntArray ("Game.boosterLockRace", value); }
        }

        public static int[] closedQuests {
            get { return EncryptedPlayerPrefs.GetIntArray ("Game.closedQuests"); }
            set { EncryptedPlayerPrefs.SetIntArray ("Game.closedQuests", value); }
        }

        public static string[] tutorial {
            get { return EncryptedPlayerPrefs.GetStringArray ("Game.tutorial"); }
            set { EncryptedPlayerPrefs.SetStringArray ("Game.tutorial", value); }
        }

		/// <summary>
		/// Not reset by Clear, unlike the other Game arrays.
		/// </summary>
		public static int[] unlockCrazyList {
			get { return EncryptedPlayerPrefs.GetIntArray ("Game.unlockCrazyList"); }
			set { EncryptedPlayerPrefs.SetIntArray ("Game.unlockCrazyList", value); }
		}

        public static int[] newCars {
            get { return EncryptedPlayerPrefs.GetIntArray ("Game.newCars"); }
            set { EncryptedPlayerPrefs.SetIntArray ("Game.newCars", value); }
        }

        public static int[] newPets {
            get { return EncryptedPlayerPrefs.GetIntArray ("Game.newPets"); }
            set { EncryptedPlayerPrefs.SetIntArray ("Game.newPets", value); }
        }


        public static int leagueRestartWeek {
            // The league week keys fall back to -1 and the league flags to false; Clear leaves all
            // five keys untouched.
            get { return EncryptedPlayerPrefs.GetInt ("Game.leagueRestartWeek", -1); }
            set { EncryptedPlayerPrefs.SetInt ("Game.leagueRestartWeek", value); }
        }

        public static bool leagueRestartOpen {
            get { return EncryptedPlayerPrefs.GetBool ("Game.leagueRestartOpen", false); }
            set { EncryptedPlayerPrefs.SetBool ("Game.leagueRestartOpen", value); }
        }

        public static int leagueRewardWeek {
            get { return EncryptedPlayerPrefs.GetInt ("Game.leagueRewardWeek", -1); }
            set { EncryptedPlayerPrefs.SetInt ("Game.leagueRewardWeek", value); }
        }

        public static bool leagueRewardOpen {
            get { return EncryptedPlayerPrefs.GetBool ("Game.leagueRewardOpen", false); }
            set { EncryptedPlayerPrefs.SetBool ("Game.leagueRewardOpen", value); }
        }

        public static bool leaguePlay {
            get { return EncryptedPlayerPrefs.GetBool ("Game.leaguePlay", false); }
            set { EncryptedPlayerPrefs.SetBool ("Game.leaguePlay", value); }
        }
    }
}
