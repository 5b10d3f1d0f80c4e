/*
 * Wraps an Android Java ad object: ShowDislikeDialog forwards a showDislikeDialog call, and a
 * listener is wrapped in DislikeInteractionCallback before being passed to
 * setDislikeInteractionCallback.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class AdDislike
    {
        readonly AndroidJavaObject ad;

        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }

        public void ShowDislikeDialog()
        {
            ad.Call("showDislikeDialog");
        }

        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            var dislikeCallback = new DislikeInteractionCallback(listener);
            ad.Call("setDislikeInteractionCallback", dislikeCallback);
        }
    }
}
