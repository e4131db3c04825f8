/*
 * Shows a user's profile picture and loads uncached images with a delay, so that only the latest
 * queued request is fetched. Set applies a cached URL at once and drops any queued one; otherwise
 * it shows a default image and queues the URL. A coroutine started in Awake checks the queue every
 * REQUEST_DELAY seconds, loads its last entry and empties it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfilePictureSetter : MonoBehaviour
{
    [SerializeField]
    private UITexture picture = null;
    [SerializeField]
    private UITexture defaultPicture = null;
    private bool init = false;

    Coroutine requestChecker = null;
    readonly int REQUEST_DELAY = 1;

    private List<string> imgUrlQueue = new List<string>();

    public void Set(DUser _pictureInfo)
    {
        if (RequestUtil.IsCached(_pictureInfo.faceRemoteUrl))
        {
            // Clearing the queue stops an older queued URL from replacing this picture on the next
            // check.
            ClearRequestQueue();
            SetPicture(_pictureInfo.faceRemoteUrl);
        }
        else
        {
            ShowDefaultPicture(_pictureInfo);
            imgUrlQueue.Add(_pictureInfo.faceRemoteUrl);
        }
    }

    private void Awake()
    {
        init = true;
        StartCheckRequest();
    }

    void OnEnable()
    {
        // init is set in Awake, so the checker is restarted on each enable only after Awake has
        // run.
        if (init)
        {
            StopCoroutine(requestChecker);
            StartCheckRequest();
        }
    }

    private void ClearRequestQueue()
    {
        imgUrlQueue.Clear();
    }

    private void ShowDefaultPicture(DUser _info)
    {
        // A positive carMid picks a car-based default image; otherwise the generic default object
        // is shown instead.
        if(_info.carMid > 0)
        {
            ResourceUtil.SetTexture(picture, PrefabUtil.GetCarDefaultProfileImg(_info.carMid), "image/car");
            NGUITools.SetActive(picture.gameObject, true);
            NGUITools.SetActive(defaultPicture.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(picture.gameObject, false);
            NGUITools.SetActive(defaultPicture.gameObject, true);
        }
    }


    private void SetPicture(string _imgUrl)
    {

        bool isResult = RequestUtil.Profile(_imgUrl, picture);
        // When Profile returns false the visibility is left unchanged, so whatever default was
        // shown stays shown.
        if (isResult)
        {
            defaultPicture.gameObject.SetActive(!isResult);
            picture.gameObject.SetActive(isResult);
        }
    }

    private void StartCheckRequest()
    {
        requestChecker = StartCoroutine( CheckRequest() );
    }


    private IEnumerator CheckRequest()
    {
        while (true)
        {
            if(imgUrlQueue.Count > 0)
            {
                string imgUrl = imgUrlQueue[imgUrlQueue.Count - 1];
                SetPicture(imgUrl);
                ClearRequestQueue();
            }
            yield return new WaitForSeconds(REQUEST_DELAY);
        }
    }


}
