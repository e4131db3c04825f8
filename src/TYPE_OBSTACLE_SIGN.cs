/// <summary>
/// Sign kinds: turns 1 to 4, jumps 5 to 9 and pause = 10.
/// </summary>
public enum TYPE_OBSTACLE_SIGN
{
    turnLeft = 1,
    turnRight = 2,
    turnBack = 3,
    turnCross = 4,
    jump1 = 5,
    jump2 = 6,
    jump3 = 7,
    jumpTo = 8,
    jumpToRand = 9,
    pause = 10,
}
