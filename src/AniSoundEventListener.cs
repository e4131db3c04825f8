using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Character, UI 등 Animation에 애니메이션 Event로 Sound를 연결하는 부분
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AniSoundEventListener : MonoBehaviour {
    #region private properties
    /// <summary>
    /// 사운드 리스트, 해당 컴퍼넌트의 인덱스를 통해서 유니티 에니메이션, UGUI 버튼에서 제어한다.
    /// </summary>
    [SerializeField]
    private List<AudioClip> soundList;
    /// <summary>
    /// 3D 오디오 출력을 위한 오디오 소스
    /// </summary>
    private AudioSource audioSource;
    #endregion

    #region private methods
    /// <summary>
    /// 초기화
    /// </summary>
    private void Awake() {
        if (soundList.Count == 0) {
            Debug.LogError("There is no sound");
        }
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    /// <summary>
    /// 사운드 플레이
    /// </summary>
    private void PlaySound() {
        PlaySoundAt(0);
    }

    private void PlaySoundAt(int _index) {
        audioSource.clip = soundList[_index];
        audioSource.Play();
    }
    #endregion
}
