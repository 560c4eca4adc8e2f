/*
 * Makes the camera follow an object in x and y while keeping its own z, then records in the static
 * bounds the world area the orthographic camera shows. The width is the height, twice
 * orthographicSize, times the aspect; for example size 5 at aspect 1.6 gives a 16 by 10 box
 * centred on the camera at z 0. LateUpdate runs after every Update, so the followed object has
 * already moved for the frame.
 */
using UnityEngine;

namespace Game
{
    public class CameraController : MonoBehaviour
    {
        public static CameraController current;
        /// <summary>
        /// 摄像机可见的世界范围
        /// </summary>
        public static Bounds bounds;

        public GameObject followObject;

        private Camera m_Camera;

        void Awake()
        {
            current = this;
            m_Camera = GetComponent<Camera>();
        }

        void LateUpdate()
        {
            if (followObject != null && followObject.activeInHierarchy)
            {
                Vector3 pos = followObject.transform.position;
                transform.position = new Vector3(pos.x, pos.y, transform.position.z);
            }

            if (m_Camera != null)
            {
                float height = m_Camera.orthographicSize * 2f;
                float width = height * m_Camera.aspect;
                Vector3 center = transform.position;
                bounds = new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(width, height, 0f));
            }
        }
    }
}
