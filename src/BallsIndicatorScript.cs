using UnityEngine;

/// <summary>
/// Keeps the number of child icons equal to a ball count.
/// </summary>
public class BallsIndicatorScript : MonoBehaviour {
    public Object BallPrefab;

	public void SetBalls(int number)
    {
        int diff = transform.childCount - number;
        if(diff > 0)
        {
            // Removes the first diff children, unparented first: Destroy is deferred, and childCount
            // must drop at once for another call in the same frame.
            for(int i = 0; i < diff; i++)
            {
                Transform child = transform.GetChild(0);
                child.SetParent(null, false);
                Destroy(child.gameObject);
            }
        }
        else if(diff < 0)
        {
            for(int i = 0; i < Mathf.Abs(diff); i++)
            {
                GameObject obj = Instantiate(BallPrefab) as GameObject;
                obj.transform.SetParent(transform, false);
            }
        }
    }
}
