// Replacement for DOTween (DG.Tweening, not served by NuGet): only a tween's state. Nothing is animated here; the
// tween's owner ends it with Complete or Kill.
namespace DG.Tweening
{
    public class Tween
    {
        bool complete;

        /// <summary>
        /// Alive: neither killed nor completed (a completed tween is killed, as DOTween's autoKill does).
        /// </summary>
        public bool active { get; private set; } = true;

        public bool IsComplete()
        {
            return complete;
        }

        public void Complete()
        {
            complete = true;
            active = false;
        }

        public void Kill()
        {
            active = false;
        }
    }
}
