/*
 * At start, plays one of two bubble animations at a random point in its cycle, or removes the
 * whole object.
 */
using UnityEngine;

public class LavaBubble : MonoBehaviour
{
    [SerializeField] private GameObject BubbleA;
    [SerializeField] private GameObject BubbleB;

    // Start is called before the first frame update
    void Start()
    {
        // A roll of 0 to 20 gives each bubble a one-in-four chance and removal a one-in-two
        // chance. The roll also sets the start time: 7.5 starts LavaBubbleB at normalized time
        // 0.5.
        float randomNum = Random.Range(0f, 20f);

        if(randomNum < 5f)
        {
            Animator objAnimator = BubbleA.GetComponent<Animator>();
            float offset = randomNum / 5f;
            objAnimator.Play("LavaBubbleA", 0, offset);
            Destroy(BubbleB);
        }
        else if(randomNum < 10f)
        {
            Animator objAnimator = BubbleB.GetComponent<Animator>();
            float offset = (randomNum - 5f) / 5f;
            objAnimator.Play("LavaBubbleB", 0, offset);
            Destroy(BubbleA);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
