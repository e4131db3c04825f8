// The gacha prop button of the lobby home (no badge).
public class GatchaObjButton : ObjectButton
{
}
