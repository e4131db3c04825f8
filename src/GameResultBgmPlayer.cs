using UnityEngine;
using System.Collections.Generic;

public class GameResultBgmPlayer : MonoBehaviour {
    #region Private Properties
    [SerializeField]    private AudioSource     bgm;                // 점수 정산
    [SerializeField]    private AudioSource     bgmLoop;            // Go To Lobby, Loop 되는 곡을 연달아 틀어주기 위한 코드
    
    #endregion
	#region Public Methods
    public void Play() {
        // BGM 제어권을 내꺼로 바꿈
        SingletonMB<SoundManager>.instance.StopAs();

        //let's start the bgm
        List<AudioSource> audioList = new List<AudioSource>();
        audioList.Add(bgm);
        // BGM 종료시에 다음 BGM 플레이하기 코루틴을 사용하는 것 때문에 문제 생김
        if( null != bgmLoop ) {
            audioList.Add(bgmLoop);
        }

        SingletonMB<SoundManager>.instance.PlayBgm(audioList);
    }
	#endregion
}
