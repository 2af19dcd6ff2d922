/*
 * Handles a drag on the horizontal layout: it moves the scroll position, drops the pending tap
 * once the summed drag passes a limit, damps movement past the content edges, re-lays out the
 * children and keeps recent drag speeds.
 */
using UnityEngine;

public class MyScrollableHorizontalLayout : UIScrollableHorizontalLayout
{
    public MyScrollableHorizontalLayout(int spacing) : base(spacing)
    {
    }

    public override void onTouchMoved(Touch touch, Vector2 touchPos)
    {
        _deltaTouch += touch.deltaPosition.x;
        _lastTouch = touch;

        // disable activation if we move too much
        if (_activeTouchable != null && Mathf.Abs(_deltaTouch) > TOUCH_MAX_DELTA_FOR_ACTIVATION)
            _activeTouchable = null;

        // provide rubber banding at edges
        float newPosition = ( _scrollPosition + touch.deltaPosition.x );
        // Past either edge, the step is scaled by 0.04 raised to the overshoot as a fraction of
        // width; half a width over gives a scale of 0.2.
        _isDraggingPastExtents = newPosition > 0f || newPosition < _minEdgeInset.x;
        if ( _isDraggingPastExtents )
        {
            float delta = 0f;
            if ( newPosition > 0f )
                delta = newPosition;
            else
                delta = Mathf.Abs( _contentWidth + newPosition - width );

            float deltaToDistanceRatio = delta / width;     // fraction of view dist from edge
            newPosition = ( _scrollPosition + touch.deltaPosition.x * Mathf.Pow( 0.04f, deltaToDistanceRatio ) );     // magic formula
        }

        _scrollPosition = newPosition;
        layoutChildren();


        // save velocities for the inertialess scrolling
        if ( _velocities.Count == 3 )
            _velocities.Dequeue();
        // Holds at most three samples, in pixels per second.
        _velocities.Enqueue(touch.deltaPosition.x / Time.deltaTime);
    }
}
