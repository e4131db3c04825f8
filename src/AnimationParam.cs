/// <summary>
/// Accumulates Game.deltaTime in elapsed; CheckElapsed turns true once per _duration and keeps the
/// overshoot for the next period.
/// </summary>
public class AnimationParam
{
    protected float elapsed;

    public AnimationParam()
    {
    }

    protected bool CheckElapsed(float _duration)
    {
        elapsed += Game.deltaTime;
        if (elapsed < _duration)
        {
            return false;
        }

        elapsed -= _duration;
        return true;
    }
}
