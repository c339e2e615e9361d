// Stand-in for DOTween's Tween: the loop and completion logic shared by tweeners and sequences.
namespace DG.Tweening
{
    public abstract class Tween
    {
        internal int loops = 1;
        internal int completedLoops;
        internal bool isComplete;
        internal bool isKilled;
        internal TweenCallback onComplete;

        /// <summary>
        /// True when an object the tween changes has been destroyed.
        /// </summary>
        internal abstract bool TargetDestroyed { get; }

        /// <summary>
        /// Runs the current loop by dt; returns the time left over when the loop ends, else -1.
        /// </summary>
        internal abstract float RunLoop(float dt);

        /// <summary>
        /// Starts the next loop from the beginning (restart loops).
        /// </summary>
        internal abstract void RestartLoop();

        /// <summary>
        /// Advances by dt; returns the time left over once all loops are done, else -1.
        /// A tween whose target is destroyed is killed without completing.
        /// </summary>
        internal float Update(float dt)
        {
            float left = dt;
            while (true)
            {
                if (TargetDestroyed)
                {
                    isKilled = true;
                    return -1;
                }
                left = RunLoop(left);
                if (left < 0)
                    return -1;
                completedLoops++;
                if (loops != -1 && completedLoops >= loops)
                {
                    isComplete = true;
                    if (onComplete != null)
                        onComplete();
                    return left;
                }
                RestartLoop();
            }
        }

        /// <summary>
        /// Sets the tween back to before its first loop, for a sequence that loops.
        /// </summary>
        internal virtual void Reset()
        {
            completedLoops = 0;
            isComplete = false;
            RestartLoop();
        }
    }
}
