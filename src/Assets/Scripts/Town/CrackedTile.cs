/*
 * Drives a breakable tile through its animator. It switches a companion LavaTile between the
 * Default layer with tag Crack and the FlightLock layer with tag Water. Standing on the tile sets
 * the animator's triggered flag, and stepping off puts the lava into the FlightLock state. Once
 * the DestroyedCrack clip plays, a countdown of restoreTime seconds replays RestoredCrack. Any
 * camera movement also restores the tile unless it is showing StationaryCrack.
 */
using UnityEngine;

public class CrackedTile : MonoBehaviour
{
    private Animator objAnimator;
    [SerializeField] private float restoreTime = 5f;
    private float timer;
    [SerializeField] private GameObject LavaTile;
    private bool exitedBreakingTile;
    private TestMovement moveScript;
    private Transform camTransform;
    /// <summary>
    /// Last camera position seen, zero until the first Update; any change to it is handled as a
    /// screen change.
    /// </summary>
    private Vector3 camPos;

    // Start is called before the first frame update
    void Start()
    {
        camTransform = Camera.main.transform;
        objAnimator = GetComponent<Animator>();
        moveScript = FindObjectOfType<TestMovement>();
        timer = restoreTime;
        exitedBreakingTile = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(objAnimator.GetCurrentAnimatorClipInfo(0).Length != 0)
        {
            AnimatorClipInfo[] curAnim = objAnimator.GetCurrentAnimatorClipInfo(0);

            // Because camPos starts at zero, this branch also runs on the first frame unless the
            // camera is at the origin.
            if (camPos != camTransform.position)
            {
                camPos = camTransform.position;
                if(curAnim[0].clip != null && curAnim[0].clip.name != "StationaryCrack")
                {
                    timer = restoreTime;
                    objAnimator.SetBool("triggered", false);
                    LavaTile.layer = LayerMask.NameToLayer("Default");
                    LavaTile.tag = "Crack";
                    objAnimator.Play("RestoredCrack");
                }
            }

            if (curAnim.Length > 0)
            {
                // While destroyed, the lava is held in the FlightLock state and the timer counts
                // down. With restoreTime 5, RestoredCrack plays after about 5 seconds and the
                // timer refills.
                if (curAnim[0].clip.name == "DestroyedCrack")
                {
                    LavaTile.layer = LayerMask.NameToLayer("FlightLock");
                    LavaTile.tag = "Water";
                    objAnimator.SetBool("triggered", false);
                    exitedBreakingTile = false;
                    if (timer > 0)
                    {
                        timer -= Time.deltaTime;
                    }
                    else
                    {
                        timer = restoreTime;
                        objAnimator.Play("RestoredCrack");
                    }
                }
                else if (curAnim[0].clip.name == "StationaryCrack" && !exitedBreakingTile)
                {
                    // exitedBreakingTile keeps the lava in the FlightLock state after the player
                    // steps off during StationaryCrack. The DestroyedCrack branch clears it.
                    LavaTile.layer = LayerMask.NameToLayer("Default");
                    LavaTile.tag = "Crack";
                }
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Jumping players neither trigger the crack nor change the lava when leaving.
        if (other.CompareTag("Player") && moveScript.IsJumping() == false)
        {
            objAnimator.SetBool("triggered", true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && moveScript.IsJumping() == false)
        {
            LavaTile.layer = LayerMask.NameToLayer("FlightLock");
            LavaTile.tag = "Water";
            exitedBreakingTile = true;
        }
    }
}
