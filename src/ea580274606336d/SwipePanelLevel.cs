/*
 * Drags a panel horizontally after the pointer while swiping is on. SetActiveSwipe records the
 * pointer and panel positions at the start. Update eases the panel's x toward the start x plus the
 * pointer's horizontal travel, clamped between leftBorderX and half the screen width.
 */
using UnityEngine;

namespace ea580274606336d
{
    public class SwipePanelLevel : MonoBehaviour
    {

        public bool isOn = false;

        public float speed = 1f;
        public float leftBorderX = 0;

        Transform tr;

        Vector3 target;
        Vector3 targetStart;
        Vector3 posStart;

        private float px;

        void Awake()
        {
            tr = GetComponent<Transform>();
        }

        public void SetActiveSwipe(bool b)
        {
            isOn = b;

            if (!isOn)
            {
                return;
            }

            targetStart = Input.mousePosition;
            posStart = tr.position;

            px = tr.position.x;
        }

        void Update()
        {

            if (!isOn)
            {
                return;
            }

            // For example, a panel that starts at x 100 with the pointer moved 40 pixels right
            // gets a target x of 140; only x is followed.
            target = posStart + new Vector3((Input.mousePosition - targetStart).x, 0, 0);

            // Each frame closes a deltaTime times speed share of the gap, about a sixtieth at
            // speed 1 and 60 fps.
            px = Mathf.Lerp(px, target.x, Time.deltaTime * speed);

            tr.position = new Vector3(px, tr.position.y, tr.position.z);

            int rightBorderX = Screen.width / 2;
            if (leftBorderX > tr.position.x)
            {
                tr.position = new Vector3(leftBorderX, tr.position.y, tr.position.z);
                px = leftBorderX;
            }
            else if (tr.position.x > rightBorderX)
            {
                tr.position = new Vector3(rightBorderX, tr.position.y, tr.position.z);
                px = rightBorderX;
            }
        }
    }
}
