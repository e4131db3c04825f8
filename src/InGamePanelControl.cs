/*
 * Shows panels that already exist in the scene, looked up by popup type, instead of instantiating
 * them. Awake stores the static instance and hides every listed panel. It stamps each one with its
 * type, clears its history and turns off destroy so the panel can be reused. OpenPanel finds the
 * first entry of the requested type, activates and initialises its panel, and dispatches an
 * open-popup event.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGamePanelControl : MonoBehaviour
{
    static InGamePanelControl instance = null;

    [SerializeField] List<PanelInfo> panelInfos;

    /// <summary>
    /// Depends on Awake having set the static instance. Returns null when no entry has the
    /// requested type.
    /// </summary>
    public static BasePanel OpenPanel(TYPE_POPUP _type)
    {
        int _index = instance.panelInfos.FindIndex((PanelInfo e) =>
            {
                return e.IsSame(_type);
            }
        );

        if(-1 == _index)
        {
            return null;
        }

        BasePanel _panel = instance.panelInfos[_index].panel;
        _panel.gameObject.SetActive(true);
        _panel.Initialize();
        G.ED.DispatchEvent<EUIEvent>(EventCreator.OpenPopup(_panel.popupType, _panel.transform));

        return _panel;
    }

    void Awake()
    {
        instance = this;
        BasePanel _panel = null;

        for(int i = 0 ; i < panelInfos.Count ; i ++)
        {
            _panel = panelInfos[i].panel;
            _panel.gameObject.SetActive(false);
            _panel.history = null;
            _panel.popupType = panelInfos[i].type;
            _panel.destroy = false;
        }
    }

    [System.Serializable] private struct PanelInfo
    {
        public TYPE_POPUP type;
        public BasePanel panel;

        public bool IsSame(TYPE_POPUP _type)
        {
            return this.type == _type;
        }
    }
}
