namespace Vo
{
    /// <summary>
    /// Shakes the object it is on (WorldCamera's shaker).
    /// </summary>
    public class VoShake : VoBehaviour
    {
    }
}
