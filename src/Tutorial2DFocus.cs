/*
 * Makes this object follow the position of one object found by targetTag.
 */
using UnityEngine;

// ターゲットを追従するチュートリアルフォーカス
// オブジェクト等を指し示すために使う
public class Tutorial2DFocus : MonoBehaviour
{
    [SerializeField]
    private string targetTag = string.Empty;

    private GameObject target = null;

    private void OnEnable()
    {
        // Searched only while null, so later enables reuse it; with no match, Update moves
        // nothing.
        if (null == target)
        {
            target = GameObject.FindGameObjectWithTag(targetTag);
        }
    }

    private void Update()
    {
        if (null != target)
        {
            transform.position = target.transform.position;
        }
    }
}
