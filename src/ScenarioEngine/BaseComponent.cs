using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// Base of every layer. x, y and z are shortcuts for the local position, so a layer is placed
    /// relative to its parent layer.
    /// </summary>
    public class BaseComponent : MonoBehaviour
    {
        public float x
        {
            get { return transform.localPosition.x; }
            set
            {
                Vector3 position = transform.localPosition;
                transform.localPosition = new Vector3(value, position.y, position.z);
            }
        }

        public float y
        {
            get { return transform.localPosition.y; }
            set
            {
                Vector3 position = transform.localPosition;
                transform.localPosition = new Vector3(position.x, value, position.z);
            }
        }

        public float z
        {
            get { return transform.localPosition.z; }
            set
            {
                Vector3 position = transform.localPosition;
                transform.localPosition = new Vector3(position.x, position.y, value);
            }
        }

        /// <summary>
        /// Sets x and y together and keeps z, so the draw order stays as it was.
        /// </summary>
        public Vector2 vec2
        {
            set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
