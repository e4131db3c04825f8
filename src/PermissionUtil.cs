/*
 * Decides whether to show an explanation popup before asking Android for storage permission for
 * photo sharing.
 */
using System;
using UnityEngine;


public class PermissionUtil : MonoBehaviour 
{
    public static void RequestPermissionForPhotoShare(GameObject _permissionNoticeOwner, System.Action<bool> _onRequestPermission)
    {
        // The notice comes first when permission has never been requested or Android says an
        // explanation should be shown; otherwise the request goes straight out.
        if (UserStorage.User.didStoragePermissionRequest == false ||
            PermissionControl.ShouldShowStoragePermissionDesc())
        {
            OpenPanel_PermissionNotice(_permissionNoticeOwner, _onRequestPermission);
        }
        else
        {
            PermissionControl.RequestStoragePermission(_onRequestPermission);
        }
    }

    static void OpenPanel_PermissionNotice(GameObject _owner, System.Action<bool> _onRequestPermission)
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.normalConfirm, _owner) as PanelNormalConfirm;
        var _title = Localization2.Get("@AD_0227");
        var _desc = Localization2.Get("@AD_0228");
        panel.Init(_title, _desc);
        // The request is sent only after the notice panel closes.
        panel.OnClosePanel = () => {
                PermissionControl.RequestStoragePermission(_onRequestPermission);
            };
    }
}
