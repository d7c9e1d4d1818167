/*
 * Scrolls each child left along local x at speed units per second. A child passing x -200 jumps
 * 360 to the right, so children spread over 360 units loop endlessly. Children are cached in
 * Start, so any added later do not move.
 */
using UnityEngine;

public class Roll : MonoBehaviour {
    private Transform[] children;
    public float speed = 3f;
    private Vector3 direction = new Vector3(1f,0f,0f);
    private Vector3 space = new Vector3(360f, 0, 0);
	// Use this for initialization
	void Start () {
        children = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            children[i] = transform.GetChild(i);
        }
	}
	
	// Update is called once per frame
	void Update () {
		for(int i = 0; i < children.Length; i++)
        {
            children[i].localPosition -= direction * Time.deltaTime * speed;

            if(children[i].localPosition.x <  -200f)
            {
                children[i].localPosition += space;
            }

        }
	}

}
