// Stand-in for the Unity engine's built-in components the scripts use: Rigidbody (integrated each
// fixed step, its fall stopped by the scene's ground at y = 0, no other collision detection: the
// host sends OnCollisionEnter/OnTriggerEnter), Collider,
// Collision, Physics (its raycast hits nothing: there is no scene geometry), Renderer and Material,
// AudioSource, Camera and Canvas.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool useGravity = true;
        public Vector3 velocity;
        /// <summary>World axes, radians per second.</summary>
        public Vector3 angularVelocity;
        /// <summary>Principal moments about the body's own axes, kg m².</summary>
        public Vector3 inertiaTensor = new Vector3(1f, 1f, 1f);
        Vector3 force, torque;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(float x, float y, float z) => force += new Vector3(x, y, z);
        public void AddTorque(Vector3 t) => torque += t;
        public void AddTorque(float x, float y, float z) => torque += new Vector3(x, y, z);
        public void AddForceAtPosition(Vector3 f, Vector3 worldPosition)
        {
            force += f;
            torque += Vector3.Cross(worldPosition - transform.position, f);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - transform.position);

        /// <summary>One Euler step with gravity and Unity's linear drag model.</summary>
        internal void Step(float dt)
        {
            velocity += (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Mathf.Clamp(1f - drag * dt, 0f, 1f);
            Quaternion r = transform.rotation;
            Vector3 t = Quaternion.Inverse(r) * torque;
            angularVelocity += r * new Vector3(t.x / inertiaTensor.x, t.y / inertiaTensor.y, t.z / inertiaTensor.z) * dt;
            angularVelocity *= Mathf.Clamp(1f - angularDrag * dt, 0f, 1f);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity * (maxAngularVelocity / angularVelocity.magnitude);
            transform.position += velocity * dt;
            // The scene's ground: a fall stops on its top, y = 0.
            if (transform.position.y < 0f)
            {
                transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
                if (velocity.y < 0f) velocity.y = 0f;
            }
            var w = new Quaternion(angularVelocity.x, angularVelocity.y, angularVelocity.z, 0f) * r;
            transform.rotation = new Quaternion(r.x + 0.5f * dt * w.x, r.y + 0.5f * dt * w.y, r.z + 0.5f * dt * w.z, r.w + 0.5f * dt * w.w).normalized;
            force = Vector3.zero;
            torque = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>What OnCollisionEnter receives; the scripts read nothing of it.</summary>
    public class Collision { }

    public class Material
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; }
    }

    /// <summary>Blank placeholder art: only the materials' colours are kept.</summary>
    public class Renderer : Component
    {
        public Material[] materials = { new Material() };
        public Material material { get => materials[0]; set => materials[0] = value; }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public float volume = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }
}
