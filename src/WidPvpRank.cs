public class WidPvpRank : UnityEngine.MonoBehaviour {}
