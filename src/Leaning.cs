/*
 * Each frame tilts this object about z by curves[4], as level progress z moves from one to seven
 * units below its start z; childless objects destroy themselves.
 */
using UnityEngine;

public class Leaning : MonoBehaviour
{
    public float angle = 30f;

    Transform progressPos;

    Vector3 startPos;

    void Start()
    {
        startPos = transform.position;
        progressPos = GlobalValues.MainValues.levelProgress;
    }


    void Update()
    {
        if (transform.childCount <= 0)
            Destroy(gameObject);

        float t = Mathf.InverseLerp(startPos.z - 1, startPos.z - 7, progressPos.position.z);
        transform.localEulerAngles = new Vector3(0, 0, GlobalValues.MainValues.curves[4].Evaluate(t) * angle);
    }
}
