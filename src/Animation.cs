using UnityEngine;

/// <summary>
/// Plays an enemy's animator state by the level progress: the clip runs from normalized time 0,
/// range rows before the enemy's row, to 1 at it, shifted by focalOffset. The animator stands at
/// speed 0, as UIController's does.
/// </summary>
public class Animation : MonoBehaviour
{
    public Animator animator;
    public string state = "Idle";
    public float range = 5f;
    public float focalOffset;
    public float startPosition;

    void Start()
    {
        animator.speed = 0f;
    }

    void Update()
    {
        float distance = startPosition - GlobalValues.MainValues.levelProgress.position.z + focalOffset;
        animator.Play(state, 0, Mathf.InverseLerp(range, 0f, distance));
    }
}
