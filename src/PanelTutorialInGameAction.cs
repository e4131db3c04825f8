public class PanelTutorialInGameAction : BasePanel {}
