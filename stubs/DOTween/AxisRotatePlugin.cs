// Stand-in for DOTween's QuaternionPlugin in the axis-adding modes (WorldAxisAdd, LocalAxisAdd) and for
// DOBlendableRotateBy: turns by Euler angles on top of a rotation, by any number of degrees.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal sealed class AxisRotatePlugin : ABSTweenPlugin<Quaternion, Vector3, NoOptions>
    {
        // About the object's own axes; else about the axes of the space the tween works in.
        private readonly bool ownAxes;
        // Blendable: each frame's turn goes onto the rotation as it is then, so other tweens can turn it too.
        private readonly bool blendable;
        private Quaternion startRotation;
        private Vector3 applied;

        public AxisRotatePlugin(bool ownAxes, bool blendable)
        {
            this.ownAxes = ownAxes;
            this.blendable = blendable;
        }

        // The angles count from the rotation at the start, so they start at zero.
        public override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, NoOptions> t, Quaternion value)
        {
            startRotation = value;
            applied = Vector3.zero;
            return Vector3.zero;
        }

        public override void SetRelativeEndValue(TweenerCore<Quaternion, Vector3, NoOptions> t)
        {
            t.endValue = t.startValue + t.endValue;
        }

        public override void SetChangeValue(TweenerCore<Quaternion, Vector3, NoOptions> t)
        {
            t.changeValue = t.endValue - t.startValue;
        }

        public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, Vector3 changeValue)
        {
            return (float)Math.Sqrt(changeValue.x * changeValue.x + changeValue.y * changeValue.y + changeValue.z * changeValue.z) / unitsXSecond;
        }

        public override void EvaluateAndApply(NoOptions options, Tween t, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, float fraction, Vector3 startValue, Vector3 changeValue)
        {
            Vector3 angles = startValue + changeValue * fraction;
            if (blendable)
            {
                setter(Turn(getter(), angles - applied));
                applied = angles;
            }
            else
            {
                setter(Turn(startRotation, angles));
            }
        }

        private Quaternion Turn(Quaternion rotation, Vector3 angles)
        {
            return ownAxes ? rotation * Quaternion.Euler(angles) : Quaternion.Euler(angles) * rotation;
        }
    }
}
