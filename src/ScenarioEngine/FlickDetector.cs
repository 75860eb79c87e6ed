using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// Sits on a full-screen collider and turns the touches NGUI reports into Flicker directions:
    /// a drag of at least Setting.flick.distance up or down, released within Setting.flick.time of
    /// the press, is a flick (Up or Down); a click is a tap (NoMove).
    /// </summary>
    public class FlickDetector : MonoBehaviour
    {
        private float pressTime;

        private Vector2 drag;

        void OnPress(bool isDown)
        {
            if (isDown)
            {
                pressTime = Time.time;
                drag = Vector2.zero;
            }
        }

        void OnDrag(Vector2 delta)
        {
            drag += delta;
        }

        void OnDragEnd()
        {
            if (Time.time - pressTime > Setting.flick.time || Mathf.Abs(drag.y) < Setting.flick.distance)
            {
                return;
            }
            Flicker.Dispatch(drag.y > 0 ? Flicker.Direction.Up : Flicker.Direction.Down);
        }

        void OnClick()
        {
            Flicker.Dispatch(Flicker.Direction.NoMove);
        }
    }
}
