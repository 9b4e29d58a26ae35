// Stands in for the Unity engine: 2D bodies, colliders and the one physics query the scripts make.
// Bodies keep what scripts set and move nothing; the host moves them and delivers contacts.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum CapsuleDirection2D
    {
        Vertical,
        Horizontal
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
        public bool freezeRotation;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CapsuleCollider2D : Collider2D
    {
        public CapsuleDirection2D direction;
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider.transform; } }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Physics2D
    {
        // 第一个与查询盒子重叠、层在掩码内的盒子碰撞器
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            // Angle and scale are ignored and only box colliders count, unlike Unity, which tests
            // every 2D collider shape and rotates the query box.
            return GameObject.all
                .Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .Select(go => go.GetComponent<BoxCollider2D>())
                .FirstOrDefault(box => box != null && box.enabled
                    && Mathf.Abs(box.transform.position.x + box.offset.x - point.x) < (box.size.x + size.x) / 2
                    && Mathf.Abs(box.transform.position.y + box.offset.y - point.y) < (box.size.y + size.y) / 2);
        }
    }
}
