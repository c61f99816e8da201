/*
 * Reads the first touch to detect horizontal swipes and pages a TutorialPanel. The position is
 * stored when the touch begins and compared with the position when it ends. Movements of 50 pixels
 * or less do nothing.
 */
using UnityEngine;

public class MenuSwiper: MonoBehaviour
{
    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;
    public TutorialPanel panel;


    void Update()
    {
        if(Input.touches.Length>0)
        {
            Touch t= Input.GetTouch(0);
            // Began and Ended are checked separately, so a swipe is measured from the most recent
            // Began position.
            if(t.phase==TouchPhase.Began)
            {
                firstPressPos = new Vector2(t.position.x, t.position.y);
            }
            if(t.phase == TouchPhase.Ended)
            {
                secondPressPos = new Vector2(t.position.x, t.position.y);
                // Normalised so the y limits below apply to a unit vector: |y| under 0.5 keeps the
                // swipe within about 30 degrees of horizontal.
                currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                currentSwipe.Normalize();
                var swipeMagnitude = (secondPressPos - firstPressPos).magnitude;
                Debug.Log("SWIPEMAGNITUDE: " + swipeMagnitude);
                Debug.Log("TEST: " + currentSwipe.magnitude);
                //left
                if (swipeMagnitude > 50)
                {
                    // A leftward swipe advances the panel and a rightward one goes back, like
                    // dragging a page.
                    if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                    {
                        panel.Next();
                    }
                    //right
                    if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                    {
                        panel.Previous();
                    }
                }

            }
        }
    }
}
