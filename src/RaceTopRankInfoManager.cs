/*
 * Shows a ranker info widget on a podium pivot for each given top ranker and keeps the pivots and
 * widgets without a user hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceTopRankInfoManager : MonoBehaviour
{
    [SerializeField]
    private List<Transform> pivotList;
    [SerializeField]
    private List<StageMapFriendInfo> userInfoList;

    /// <summary>
    /// 유저 리스트는 순위별로 내림차순 정렬된 상태로 주세여
    /// </summary>
    public void Init(List<DUser> _userInfos, Camera _targetCam)
    {
        // All pivots are hidden first, so a null or empty list leaves every one hidden.
        for (int i = 0; i < pivotList.Count; i++)
        {
            pivotList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < userInfoList.Count; i++)
        {
            NGUITools.SetActive(userInfoList[i].gameObject, false);
        }

        if (_userInfos.IsNullOrEmpty())
        {
            return;
        }

        for (int i = 0; i < _userInfos.Count; i++)
        {
            NGUITools.SetActive(userInfoList[i].gameObject, true);

            // User i is bound to widget i and pivot i, which is then switched back on.
            userInfoList[i].Init(null, _userInfos[i], pivotList[i], _targetCam);
            pivotList[i].gameObject.SetActive(true);
        }
    }

    void Awake()
    {
        // Widgets start hidden until Init shows those that get a user.
        for (int i = 0; i < userInfoList.Count; i++)
        {
            NGUITools.SetActive(userInfoList[i].gameObject, false);
        }
    }
}
