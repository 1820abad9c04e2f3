// Stand-in for DOTween's PathPlugin (DOPath, DOLocalPath): moves from where the object is through the waypoints,
// along straight lines or a Catmull-Rom curve, at an even speed (the curve is measured in `resolution` steps
// between waypoints). SetLookAt turns the object about z toward a point further along the path.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal sealed class PathPlugin : ABSTweenPlugin<Vector3, Vector3, NoOptions>
    {
        private readonly Vector3[] waypoints;
        private readonly bool catmullRom;
        private readonly int resolution;
        private readonly Transform transform;
        private readonly bool local;
        private readonly List<Vector3> points = new List<Vector3>();
        private readonly List<float> distances = new List<float>();
        private bool lookAt;
        private float lookAhead;
        private Vector3 forwardDirection;
        private Vector3 up;

        public PathPlugin(Vector3[] waypoints, PathType pathType, int resolution, Transform transform, bool local)
        {
            this.waypoints = waypoints;
            catmullRom = pathType == PathType.CatmullRom;
            this.resolution = Math.Max(resolution, 1);
            this.transform = transform;
            this.local = local;
        }

        public void SetLookAt(float lookAhead, Vector3 forwardDirection, Vector3 up)
        {
            lookAt = true;
            this.lookAhead = lookAhead;
            this.forwardDirection = forwardDirection;
            this.up = up;
        }

        // Lays the path out from the start, as points along it with the distance to each.
        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, NoOptions> t, Vector3 value)
        {
            List<Vector3> nodes = new List<Vector3> { value };
            nodes.AddRange(waypoints);
            points.Clear();
            distances.Clear();
            points.Add(value);
            distances.Add(0f);
            for (int i = 0; i + 1 < nodes.Count; i++)
            {
                int steps = catmullRom ? resolution : 1;
                for (int step = 1; step <= steps; step++)
                {
                    Vector3 point = catmullRom ? CatmullRom(nodes, i, (float)step / steps) : nodes[i + 1];
                    distances.Add(distances[distances.Count - 1] + Length(point - points[points.Count - 1]));
                    points.Add(point);
                }
            }
            return value;
        }

        // Waypoints are where to go: nothing to offset.
        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, NoOptions> t)
        {
        }

        public override void SetChangeValue(TweenerCore<Vector3, Vector3, NoOptions> t)
        {
            t.changeValue = t.endValue - t.startValue;
        }

        public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, Vector3 changeValue)
        {
            return distances[distances.Count - 1] / unitsXSecond;
        }

        public override void EvaluateAndApply(NoOptions options, Tween t, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float fraction, Vector3 startValue, Vector3 changeValue)
        {
            Vector3 here = PointAt(fraction);
            setter(here);
            if (!lookAt)
            {
                return;
            }
            Vector3 direction = PointAt(fraction + lookAhead) - here;
            if (Length(direction) < 1e-4f)
            {
                direction = here - PointAt(fraction - lookAhead);
            }
            if (Length(direction) < 1e-4f)
            {
                return;
            }
            Vector3 axis = forwardDirection.x != 0f || forwardDirection.y != 0f ? forwardDirection : up;
            float degrees = (float)((Math.Atan2(direction.y, direction.x) - Math.Atan2(axis.y, axis.x)) * 180.0 / Math.PI);
            Quaternion rotation = Quaternion.Euler(0f, 0f, degrees);
            if (local)
            {
                transform.localRotation = rotation;
            }
            else
            {
                transform.rotation = rotation;
            }
        }

        // The point that far along the path's length (0 the start, 1 the end).
        private Vector3 PointAt(float fraction)
        {
            float total = distances[distances.Count - 1];
            float distance = Math.Max(0f, Math.Min(fraction, 1f)) * total;
            for (int i = 1; i < points.Count; i++)
            {
                if (distances[i] >= distance)
                {
                    float span = distances[i] - distances[i - 1];
                    float part = span > 0f ? (distance - distances[i - 1]) / span : 1f;
                    return points[i - 1] + (points[i] - points[i - 1]) * part;
                }
            }
            return points[points.Count - 1];
        }

        // The curve from nodes[i] to nodes[i + 1], the ends' neighbours standing in for the missing ones.
        private static Vector3 CatmullRom(List<Vector3> nodes, int i, float s)
        {
            Vector3 p0 = nodes[Math.Max(i - 1, 0)];
            Vector3 p1 = nodes[i];
            Vector3 p2 = nodes[i + 1];
            Vector3 p3 = nodes[Math.Min(i + 2, nodes.Count - 1)];
            return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (s * s) + (3f * p1 - p0 - 3f * p2 + p3) * (s * s * s));
        }

        private static float Length(Vector3 v)
        {
            return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }
    }
}
