// Replacement for the SWS path-movement kit: splineMove moves its object along its waypoints,
// from startPoint when it is enabled, while enabled.
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];
        public int startPoint;
        public int currentPoint;
        public float speed = 5f;

        void OnEnable()
        {
            if (waypoints.Length == 0) return;
            currentPoint = startPoint % waypoints.Length;
            transform.position = waypoints[currentPoint].position;
        }

        void Update()
        {
            if (waypoints.Length < 2) return;
            Transform next = waypoints[(currentPoint + 1) % waypoints.Length];
            transform.position = Vector3.MoveTowards(transform.position, next.position, speed * Time.deltaTime);
            if (transform.position == next.position) currentPoint = (currentPoint + 1) % waypoints.Length;
        }
    }
}
