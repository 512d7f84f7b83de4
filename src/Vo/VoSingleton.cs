namespace Vo
{
    /// <summary>
    /// Behaviour of which the scene holds one, reached through I once it has awoken.
    /// </summary>
    public class VoSingleton<T> : VoBehaviour where T : VoSingleton<T>
    {
        public static T I { get; private set; }

        protected virtual void Awake()
        {
            I = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (I == this)
            {
                I = null;
            }
        }
    }
}
