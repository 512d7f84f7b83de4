namespace Vo
{
    /// <summary>
    /// The component that WorldCamera holds as its shaker. The project calls none of its members yet.
    /// </summary>
    public class VoShake : VoBehaviour
    {
    }
}
