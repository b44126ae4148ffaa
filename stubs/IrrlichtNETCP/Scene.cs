// Stand-in for the Irrlicht engine's .NET wrapper (IrrlichtNETCP): the scene graph, its animators and
// ray picking. Nothing is drawn or simulated beyond what the game's rules rest on: node positions,
// the fly-straight animator and picking of cube nodes by a line segment.
using System;
using System.Collections.Generic;

namespace IrrlichtNETCP
{
    public class Animator
    {
        internal virtual void Animate(SceneNode node, long timeMs) { }
    }

    internal class FlyStraightAnimator : Animator
    {
        private readonly Vector3D start, end;
        private readonly long startTime;
        private readonly uint timeForWay;
        private readonly bool loop;

        internal FlyStraightAnimator(Vector3D start, Vector3D end, uint timeForWay, bool loop, long now)
        {
            this.start = start;
            this.end = end;
            this.timeForWay = Math.Max(timeForWay, 1u);
            this.loop = loop;
            startTime = now;
        }

        internal override void Animate(SceneNode node, long timeMs)
        {
            double t = (double)(timeMs - startTime) / timeForWay;
            t = loop ? t % 1 : Math.Min(t, 1);
            node.Position = start + (end - start) * (float)t;
        }
    }

    public class SceneNode
    {
        private readonly List<SceneNode> children = new List<SceneNode>();
        private readonly List<Animator> animators = new List<Animator>();
        private SceneNode parent;
        /// <summary>The cube's edge length; 0 for nodes without a box.</summary>
        internal float CubeSize;

        internal SceneNode(SceneNode parent, int id)
        {
            ID = id;
            Scale = new Vector3D(1, 1, 1);
            Visible = true;
            Parent = parent;
        }

        public Vector3D Position { get; set; }
        /// <summary>In degrees.</summary>
        public Vector3D Rotation { get; set; }
        public Vector3D Scale { get; set; }
        public bool Visible { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }

        /// <summary>Setting it moves the node under the new parent.</summary>
        public SceneNode Parent
        {
            get { return parent; }
            set
            {
                if (parent != null) parent.children.Remove(this);
                parent = value;
                if (parent != null) parent.children.Add(this);
            }
        }

        /// <summary>Drops the children.</summary>
        public void RemoveAll()
        {
            foreach (SceneNode child in children.ToArray())
                child.Parent = null;
        }

        /// <summary>Takes the node out of the scene.</summary>
        public void Remove() { Parent = null; }

        public void AddAnimator(Animator animator) { animators.Add(animator); }

        public void RemoveAnimators() { animators.Clear(); }

        /// <summary>
        /// These material setters ignore their arguments here. In Irrlicht they change how the node
        /// is drawn.
        /// </summary>
        public void SetMaterialTexture(int layer, Texture texture) { }

        public void SetMaterialType(MaterialType type) { }

        public void SetMaterialFlag(MaterialFlag flag, bool value) { }

        /// <summary>This node and its descendants that are visible with every parent visible.</summary>
        internal IEnumerable<SceneNode> VisibleNodes()
        {
            if (!Visible) yield break;
            yield return this;
            foreach (SceneNode child in children.ToArray())
                foreach (SceneNode node in child.VisibleNodes())
                    yield return node;
        }

        internal void Animate(long timeMs)
        {
            foreach (Animator animator in animators.ToArray())
                animator.Animate(this, timeMs);
        }

        /// <summary>Takes a world point into this node's own space: scale, rotation (X, Y, then Z) and position undone, parents' first.</summary>
        private void ToLocal(double[] p)
        {
            if (parent != null) parent.ToLocal(p);
            p[0] -= Position.X; p[1] -= Position.Y; p[2] -= Position.Z;
            Rotate(p, 0, 1, -Rotation.Z);
            Rotate(p, 2, 0, -Rotation.Y);
            Rotate(p, 1, 2, -Rotation.X);
            p[0] /= Scale.X; p[1] /= Scale.Y; p[2] /= Scale.Z;
        }

        private static void Rotate(double[] p, int a, int b, double degrees)
        {
            double r = degrees * Math.PI / 180, x = p[a], y = p[b];
            p[a] = x * Math.Cos(r) - y * Math.Sin(r);
            p[b] = x * Math.Sin(r) + y * Math.Cos(r);
        }

        /// <summary>Where along the segment (0 to 1) it first meets the cube's box; infinity where it misses.</summary>
        internal double HitTime(Line3D line)
        {
            double[] s = { line.Start.X, line.Start.Y, line.Start.Z }, e = { line.End.X, line.End.Y, line.End.Z };
            ToLocal(s);
            ToLocal(e);
            double half = CubeSize / 2, t0 = 0, t1 = 1;
            for (int a = 0; a < 3; a++)
            {
                double d = e[a] - s[a];
                if (d == 0)
                {
                    if (s[a] < -half || s[a] > half) return double.PositiveInfinity;
                    continue;
                }
                double ta = (-half - s[a]) / d, tb = (half - s[a]) / d;
                t0 = Math.Max(t0, Math.Min(ta, tb));
                t1 = Math.Min(t1, Math.Max(ta, tb));
                if (t0 > t1) return double.PositiveInfinity;
            }
            return t0;
        }
    }

    public class CameraSceneNode : SceneNode
    {
        internal CameraSceneNode(SceneNode parent, int id) : base(parent, id) { }

        public Vector3D Target { get; set; }
    }

    public class LightSceneNode : SceneNode
    {
        internal LightSceneNode(SceneNode parent, int id) : base(parent, id) { }
    }

    public class ParticleAffector : IDisposable
    {
        public void Dispose() { }
    }

    public class ParticleEmitter : IDisposable
    {
        public void Dispose() { }
    }

    public class ParticleSystemSceneNode : SceneNode
    {
        internal ParticleSystemSceneNode(SceneNode parent, int id) : base(parent, id) { }

        public Dimension2Df ParticleSize { get; set; }

        /// <summary>
        /// The particle calls here create and attach nothing, so no particles are ever emitted,
        /// unlike Irrlicht.
        /// </summary>
        public ParticleAffector CreateFadeOutParticleAffector(Color targetColor, uint timeNeededToFadeOut) { return new ParticleAffector(); }

        public void AddAffector(ParticleAffector affector) { }

        public ParticleEmitter CreateBoxEmitter(Box3D box, Vector3D direction, uint minParticlesPerSecond, uint maxParticlesPerSecond,
            Color minStartColor, Color maxStartColor, uint lifeTimeMin, uint lifeTimeMax, int maxAngleDegrees) { return new ParticleEmitter(); }

        public void SetEmitter(ParticleEmitter emitter) { }
    }

    public class CollisionManager
    {
        private readonly SceneManager manager;

        internal CollisionManager(SceneManager manager) { this.manager = manager; }

        /// <summary>
        /// The visible cube node nearest the line's start whose box the segment meets and whose ID
        /// shares a bit with idBitMask (0 takes any); null where none.
        /// </summary>
        public SceneNode GetSceneNodeFromRay(Line3D ray, int idBitMask, bool noDebugObjects)
        {
            // Irrlicht tests the bounding box of every node. Here only cube nodes can be hit, so
            // sphere, billboard, sky box and particle nodes are never picked, and noDebugObjects
            // is ignored.
            SceneNode nearest = null;
            double nearestTime = double.PositiveInfinity;
            foreach (SceneNode node in manager.RootSceneNode.VisibleNodes())
            {
                if (node.CubeSize == 0 || (idBitMask != 0 && (node.ID & idBitMask) == 0)) continue;
                double time = node.HitTime(ray);
                if (time < nearestTime)
                {
                    nearestTime = time;
                    nearest = node;
                }
            }
            return nearest;
        }
    }

    public class SceneManager
    {
        private readonly IrrlichtDevice device;

        internal SceneManager(IrrlichtDevice device)
        {
            this.device = device;
            RootSceneNode = new SceneNode(null, -1);
            CollisionManager = new CollisionManager(this);
        }

        public SceneNode RootSceneNode { get; private set; }
        public CameraSceneNode ActiveCamera { get; private set; }
        public CollisionManager CollisionManager { get; private set; }

        private SceneNode Parent(SceneNode parent) { return parent ?? RootSceneNode; }

        public SceneNode AddEmptySceneNode(SceneNode parent, int id) { return new SceneNode(Parent(parent), id); }

        public SceneNode AddCubeSceneNode(float size, SceneNode parent, int id) { return new SceneNode(Parent(parent), id) { CubeSize = size }; }

        public SceneNode AddSphereSceneNode(float radius, int polyCount, SceneNode parent) { return new SceneNode(Parent(parent), -1); }

        public SceneNode AddBillboardSceneNode(SceneNode parent, Dimension2Df size) { return new SceneNode(Parent(parent), -1); }

        public SceneNode AddBillboardSceneNode(SceneNode parent, Dimension2Df size, int id) { return new SceneNode(Parent(parent), id); }

        public SceneNode AddSkyBoxSceneNode(SceneNode parent, Texture[] textures, int id) { return new SceneNode(Parent(parent), id); }

        public LightSceneNode AddLightSceneNode(SceneNode parent, Vector3D position, Colorf color, float radius)
        {
            return new LightSceneNode(Parent(parent), -1) { Position = position };
        }

        public CameraSceneNode AddCameraSceneNode(SceneNode parent)
        {
            return ActiveCamera = new CameraSceneNode(Parent(parent), -1);
        }

        public ParticleSystemSceneNode AddParticleSystemSceneNode(bool withDefaultEmitter, SceneNode parent, int id)
        {
            return new ParticleSystemSceneNode(Parent(parent), id);
        }

        /// <summary>Moves its node from start to end over timeForWay ms from now, then holds it there (or starts over when loop).</summary>
        public Animator CreateFlyStraightAnimator(Vector3D start, Vector3D end, uint timeForWay, bool loop)
        {
            return new FlyStraightAnimator(start, end, timeForWay, loop, device.Clock.ElapsedMilliseconds);
        }

        /// <summary>
        /// The fly-circle, rotation and follow-spline animators do nothing in this stub, whereas in
        /// Irrlicht they move or turn their node. Only the fly-straight animator moves anything
        /// here.
        /// </summary>
        public Animator CreateFlyCircleAnimator(Vector3D center, float radius, float speed) { return new Animator(); }

        public Animator CreateRotationAnimator(Vector3D rotationPerMs) { return new Animator(); }

        public Animator CreateFollowSplineAnimator(int startTime, Vector3D[] points, float speed, float tightness) { return new Animator(); }

        /// <summary>Runs the animators of every visible node with the device's time.</summary>
        public void DrawAll()
        {
            long now = device.Clock.ElapsedMilliseconds;
            foreach (SceneNode node in RootSceneNode.VisibleNodes())
                node.Animate(now);
        }
    }
}
