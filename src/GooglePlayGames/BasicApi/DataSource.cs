/*
 * Chooses whether reads may use the cache or must go to the network; the cached choice is 0, the
 * default.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
