/*
 * Declares prediction of next-frame position and Euler-angle changes, each returned as Bounds.
 */
using UnityEngine;

namespace FastShadowReceiver
{
    public interface ITransformPredictor
    {
        Bounds PredictNextFramePositionChanges();
        Bounds PredictNextFrameEulerAngleChanges();
    }
}
