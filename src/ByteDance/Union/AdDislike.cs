/*
 * Wraps a Java ad object. ShowDislikeDialog calls its showDislikeDialog, and a listener is wrapped
 * in a DislikeInteractionCallback before it is set on that object.
 */
using UnityEngine;
namespace ByteDance.Union
{
    public sealed class AdDislike
    {
        readonly AndroidJavaObject ad;

        internal AdDislike(AndroidJavaObject ad) => this.ad = ad;

        public void ShowDislikeDialog() => ad.Call("showDislikeDialog");

        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            var callback = new DislikeInteractionCallback(listener);
            ad.Call("setDislikeInteractionCallback", callback);
        }
    }
}
