// Stand-in for Unity's 2D physics components: data only, no simulation (the host delivers collisions by SendMessage).
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        // An impulse changes the velocity at once (mass 1); a force is not simulated.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += force;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size;
    }

    public class Collision2D
    {
        // The host wraps the other object this way when it delivers OnCollisionEnter2D.
        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; private set; }
    }
}
