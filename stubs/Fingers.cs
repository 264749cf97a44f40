// Stand-in for the touch gesture package (DigitalRubyShared): a pan gesture is executing while the
// touch moves, with the move in DeltaX and DeltaY.
using UnityEngine;
using System.Collections.Generic;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState { Possible, Executing, Ended }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; internal set; } = GestureRecognizerState.Possible;
        public float DeltaX { get; internal set; }
        public float DeltaY { get; internal set; }
        public event GestureRecognizerStateUpdatedDelegate StateUpdated;
        internal void Raise() => StateUpdated?.Invoke(this);
    }

    public class PanGestureRecognizer : GestureRecognizer { }

    public class FingersScript
    {
        static FingersScript _instance;
        readonly List<GestureRecognizer> _gestures = new List<GestureRecognizer>();

        public static FingersScript Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FingersScript();
                    Engine.frameUpdate += _instance.Update;
                }
                return _instance;
            }
        }

        public void AddGesture(GestureRecognizer gesture) => _gestures.Add(gesture);

        internal static void Reset() => _instance = null;

        void Update()
        {
            if (Input.touchCount == 0) return;
            var touch = Input.GetTouch(0);
            foreach (var g in _gestures.ToArray())
            {
                if (touch.phase == TouchPhase.Moved)
                {
                    g.State = GestureRecognizerState.Executing;
                    g.DeltaX = touch.deltaPosition.x;
                    g.DeltaY = touch.deltaPosition.y;
                    g.Raise();
                }
                else if (touch.phase == TouchPhase.Ended && g.State == GestureRecognizerState.Executing)
                {
                    g.State = GestureRecognizerState.Ended;
                    g.Raise();
                }
            }
        }
    }
}
