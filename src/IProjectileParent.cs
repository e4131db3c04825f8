/// <summary>
/// Contract for an owner that counts its projectiles through paired increment and decrement calls.
/// </summary>
public interface IProjectileParent
{

    void IncrSpawnCount();
    void DecrSpawnCount();
}
