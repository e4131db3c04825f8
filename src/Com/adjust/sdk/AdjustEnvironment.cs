/*
 * Chooses whether the attribution SDK runs against its sandbox or production environment.
 */
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }
}
