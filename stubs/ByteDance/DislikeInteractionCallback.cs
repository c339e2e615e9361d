// Stand-in for the ByteDance.Union DislikeInteractionCallback, the wrapper handed to the Java side.
namespace ByteDance.Union
{
    public sealed class DislikeInteractionCallback
    {
        /// <summary>
        /// No dislike dialog is ever shown here, so the listener is never called back.
        /// </summary>
        public DislikeInteractionCallback(IDislikeInteractionListener listener)
        {
        }
    }
}
