// The mission rewards of the adventure clear (popped in like the game rewards).
public class ResultMission : ResultRewardBase
{
}
