/*
 * Keeps a single shared table from SoundType to sound prefab and answers lookups on it.
 * GetSoundPrefab returns null for any type with no entry, so callers must check the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickSfxRepository : SingletonMB2<GimmickSfxRepository>
{
    #region PrivateProperties
    private Dictionary<SoundType, GameObject> sfxPrefabs = new Dictionary<SoundType, GameObject>();
    #endregion

    #region Public Method
    public void AddSfx( List<SoundType> _soundTypeList ) {
        for( int ix = 0; ix < _soundTypeList.Count; ix++) {
            // SoundType.None entries in the list are passed over.
            if( _soundTypeList[ix] == SoundType.None ) {
                continue;
            }
            if( sfxPrefabs.ContainsKey( _soundTypeList[ix] ) ) {    // 이미 추가한 타입이면 스킵
                continue;
            }
        }
    }

    /// <summary> 사운드를 담긴 게임오브젝트 프리팹을 반환한다 </summary>
    public GameObject GetSoundPrefab(SoundType _soundType) {
        // Checked first so a missing type yields null rather than a KeyNotFoundException from the
        // indexer.
        if( false == sfxPrefabs.ContainsKey(_soundType) ) {
            return null;
        }
        return sfxPrefabs[_soundType];
    }
    #endregion
}
