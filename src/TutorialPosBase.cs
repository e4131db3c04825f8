using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transforms:
///  - Source: The source object is the one that we are going to relocate.
///  - Marker: The marker is the transform representing the dynamic position for the source game object.
/// Cameras:
///  - Object Camera: The camera that renders the object that marker represent. It's usually 3D camera that renders the scene.
///  - UI Camera: The camera that renders the UI that has to be placed to represent the marker.
/// </summary>
public abstract class TutorialPosBase : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> targetRootList; //nullの場合もある

    [SerializeField]
    protected List<Transform> targetList; //nullの場合もある

    /// <summary>矢印移動先座標</summary>
    protected List<Transform> destList = new List<Transform>();

    protected List<Vector3> paddingList = new List<Vector3>();

    abstract protected void Init();

    abstract protected void SetAllPos();

    /// <summary>
    /// 矢印の座標更新を行う
    /// </summary>
    protected void SetPos(Camera _destObjCam, int _index)
    {
        if (targetRootList[_index].activeSelf == false)
            return;

        var target = targetList[_index];
        Vector3 scnPos = _destObjCam.WorldToScreenPoint(destList[_index].position);
        scnPos.z = 0.0f;

        float z = target.position.z;

        // スクリーン座標をワールド座標に変換
        Vector3 targetPos = UICamera.mainCamera.ScreenToWorldPoint(scnPos);
        targetPos.z = z;
        target.position = targetPos;
        target.localPosition = new Vector2(target.localPosition.x + paddingList[_index].x, target.localPosition.y + paddingList[_index].y);
    }

    protected Camera GetGameCamera()
    {
        return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

    protected Camera GetUICamera()
    {
        return UICamera.mainCamera;
    }

    void Awake()
    {
        Init();
        StartCoroutine(Update_Coroutine());
    }

    System.Collections.IEnumerator Update_Coroutine()
    {
        while (true)
        {
            SetAllPos();
            yield return new WaitForSeconds(0.1f);
        }
    }
}
