using UnityEngine;

namespace Vo
{
    /// <summary>
    /// The studio's common base for its MonoBehaviours.
    /// </summary>
    public class VoBehaviour : MonoBehaviour
    {
    }
}
