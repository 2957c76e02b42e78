/*
 * Tracks input over a screen rectangle, ControlRect. On Start each control registers itself with
 * TouchController, and then each frame it rebuilds its touch list from the finger ids given
 * through AddFinger and RemoveFinger, and it sets mouseState by testing the left mouse button
 * against the rectangle. Positions get a flipped Y before any test or result. ControlComparer
 * orders controls by state and then priority.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;



public class Control : MonoBehaviour {

    #region Enums

    public enum ControlState
    {
        Control,
        World
    }

    public enum Priority
    {
        Low,
        Middle,
        High
    }

    public enum MouseState
    {
        Out,
        Hover,
        Down,
        Stay,
        Up
    }
    #endregion


    #region Fields
    public ControlState state;
    public Priority priority;
    public MouseState mouseState;

    protected List<Touch> touches
    {
        get;
        set;
    }

    
    /// <summary>
    /// Finger ids assigned from outside. Duplicates are not checked, so an id added twice yields
    /// two copies of its touch, and RemoveFinger drops one copy per call.
    /// </summary>
    private List<int> fingers;
    /// <summary>
    /// Read at each use, so a rotation or resize is followed. Every Y flip below uses this value to
    /// turn Unity's bottom-left screen origin into the top-left origin ControlRect is tested in.
    /// </summary>
    private int screenHeight => Screen.height;
    #endregion

    #region Properties
    public Rect ControlRect
    {
        get;
        set;
    }
    #endregion

    #region Methods
    protected virtual void Awake()
    {
        fingers = new List<int>();
        touches = new List<Touch>();
    }

    protected virtual void Start()
    {
        TouchController.Instance.AddControl(this);
    }


    // Update is called once per frame
    protected virtual void Update () {

        UpdateTouches();
        UpdateMouse();
      
    }

    private void UpdateMouse()
    {
        Vector2 mousePosition = new Vector2(Input.mousePosition.x, screenHeight - Input.mousePosition.y);              
        
        

        if (ControlRect.Contains(mousePosition))
        {
            // The one-frame Down and Up events are checked before the held state. A press gives
            // Down on its first frame, Stay while held, and Up on release, but only while the
            // pointer is inside ControlRect; outside it is always Out.
            if (Input.GetMouseButtonDown(0))            
                mouseState = MouseState.Down;
            else if (Input.GetMouseButtonUp(0))
                mouseState = MouseState.Up;
            else if (Input.GetMouseButton(0))
                mouseState = MouseState.Stay;
            else mouseState = MouseState.Hover;
        }
        else
            mouseState = MouseState.Out;
        
    }

    
    private void UpdateTouches()
    {

        // Cleared every frame so only this frame's Touch values remain. An id with no live touch
        // is skipped here but stays in fingers.
        touches.Clear();


        for (int i = 0; i < fingers.Count; i++)
        {
            Touch t;
            if (FindTouch(fingers[i], out t))
                touches.Add(t);
        }
    }

    bool FindTouch(int fingerId, out Touch touch)
    {

        // Linear scan of this frame's touches. On a miss it returns false with a default Touch.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.touches[i].fingerId == fingerId)
            {
                touch = Input.touches[i];
                return true;
            }
        }

        touch = new Touch();
        return false;
    }

    
    protected int touchCount
    {
        get
        {
            return touches.Count;
        }
    }

    public bool hasTouches
    {
        get
        {
            return touchCount > 0;
        }
    }
    

    protected Touch GetTouch(int i)
    {
        return touches[i];
    }

    protected Vector2 GetTouchPosition(int i)
    {
        Touch touch = touches[i];
        Vector2 touchPosition = touch.position;
        
        // With a screen height of 1080, a touch at y 1000 becomes 80, measured from the top.
        return new Vector2(touchPosition.x, screenHeight - touches[i].position.y);
    }

    protected Vector2 GetRelativeTouchPosition(int i)
    {
        Vector2 touchPosition = GetTouchPosition(i);
        
        
        // The center minus half the width is the rect's left edge, so the result runs from 0 to 1
        // inside the rect. For x 100, width 200 and a touch at 150, the result is (150-100)/200 =
        // 0.25. A zero width gives an infinite or NaN result rather than an exception.
        float x =     ( touchPosition.x   -   (ControlRect.center.x - ControlRect.width/2)) /   ControlRect.width;
        float y =  ( touchPosition.y   -   (ControlRect.center.y - ControlRect.height/2)) /   ControlRect.height;

        return new Vector2(x, y);
    }


    

    public void AddFinger(int fingerId)
    {
        fingers.Add(fingerId);
    }

    public void RemoveFinger(int fingerId)
    {
        fingers.Remove(fingerId);
    }
    #endregion



    public class ControlComparer : IComparer<Control>
    {

        #region IComparer<Controls> Members

        /// <summary>
        /// A negative result sorts x first, so Control-state controls come before World ones.
        /// Within the same state, priority decides. The final return of 1 is reached only for
        /// values outside the named states.
        /// </summary>
        public int Compare(Control x, Control y)
        {

            if (x.state == ControlState.Control && y.state == ControlState.Control)
                return CheckPriority(x.priority, y.priority);

            if (x.state == ControlState.Control && y.state == ControlState.World)
                return -1;

            if (x.state == ControlState.World && y.state == ControlState.Control)
                return 1;

            if (x.state == ControlState.World && y.state == ControlState.World)
                return CheckPriority(x.priority, y.priority);

            return 1;

        }

        private int CheckPriority(Priority pr1, Priority pr2)
        {
            int p1Val = 0;
            int p2Val = 0;

            if (pr1 == Priority.High)
                p1Val = 2;
            else if (pr1 == Priority.Middle)
                p1Val = 1;
            else p1Val = 0;


            if (pr2 == Priority.High)
                p2Val = 2;
            else if (pr2 == Priority.Middle)
                p2Val = 1;
            else p2Val = 0;

            // A higher rank returns -1, so High sorts first. For example, High (2) against Low (0)
            // gives -1.
            if (p1Val < p2Val)
                return 1;
            if (p1Val == p2Val)
                return 0;
            return -1;
        }

        #endregion
    } 

}
