/*
 * Holds the five pre-built game-ready panels and opens them through static methods. Awake stores
 * the single instance. It also hides each panel, clears its history and sets its popup type, with
 * destroy set to false. OpenPanel then reactivates a panel, initialises it, and sends an OpenPopup
 * event with its type and transform. The static methods require Awake to have run first.
 */
using UnityEngine;

public class PanelGameReadyControl : MonoBehaviour
{
    #region public Methods
    public static BasePanel OpenAdv()
    {
        return OpenPanel(instance.adv);
    }
    public static BasePanel OpenCrazy()
    {
        return OpenPanel(instance.crazy);
    }
    public static BasePanel OpenRace2()
    {
        return OpenPanel(instance.race2);
    }
    public static BasePanel OpenRace5()
    {
        return OpenPanel(instance.race5);
    }
    public static BasePanel OpenRace5Select()
    {
        return OpenPanel(instance.race5Select);
    }

    private static BasePanel OpenPanel(BasePanel _panel)
    {
        _panel.gameObject.SetActive(true);
        _panel.Initialize();
        // Announces the opening through G.ED, the global event dispatcher. It is given the
        // popupType assigned in Awake and the panel's transform.
        G.ED.DispatchEvent<EUIEvent>(EventCreator.OpenPopup(_panel.popupType, _panel.transform));

        return _panel;
    }
    #endregion

    #region generate instance
    [SerializeField] private PanelGameReadyBase adv;
    [SerializeField] private PanelGameReadyBase crazy;
    [SerializeField] private PanelGameReadyBase race2;
    [SerializeField] private PanelGameReadyBase race5;
    [SerializeField] private PanelGameReadyPvp5 race5Select;

    /// <summary>
    /// Set in Awake and read by every static Open method. Until Awake runs it is null.
    /// </summary>
    private static PanelGameReadyControl instance = null;
    #endregion

    #region unity callbacks
    void Awake()
    {
        instance = this;

        //Set PopupControl Data
        adv.gameObject.SetActive(false);
        adv.history = null;
        adv.popupType = TYPE_POPUP.gameReadyStage;
        adv.destroy = false;

        crazy.gameObject.SetActive(false);
        crazy.history = null;
        crazy.popupType = TYPE_POPUP.gameReadyCrazy;
        crazy.destroy = false;

        race2.gameObject.SetActive(false);
        race2.history = null;
        race2.popupType = TYPE_POPUP.gameReadyRace2B;
        race2.destroy = false;

        race5.gameObject.SetActive(false);
        race5.history = null;
        race5.popupType = TYPE_POPUP.gameReadyRace5B;
        race5.destroy = false;

        race5Select.gameObject.SetActive(false);
        race5Select.history = null;
        race5Select.popupType = TYPE_POPUP.gameReadyRace5;
        race5Select.destroy = false;
    }
    #endregion
}
