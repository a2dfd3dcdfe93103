/*
 * Drives the player dragon: movement, jumps, attacks, ice, water and quicksand, knockback, and the
 * death and win sequences. Update reads input and runs per-frame timers for attacks, jump arcs,
 * grave hops, knockback, drowning and the circular mask, then picks an animation. FixedUpdate
 * applies movement through MovementType and MovementMethod, which sphere-cast ahead and snap the
 * player against blocking tiles. The trigger callbacks keep counts of overlapping quicksand, ice
 * and crack volumes and a list of nearby water, and Update reads them every frame. Most state is
 * held in string fields that are either "false"/"none" or a direction name, shared by both loops
 * and by the public methods other scripts call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//Handles player movement, collision, and puzzle interaction
public class TestMovement : MonoBehaviour
{
    /// <summary>
    /// Out-parameter of the sphere cast in MovementMethod; it is only read within the same call
    /// that fills it.
    /// </summary>
    private RaycastHit checkObstacles;
    /// <summary>
    /// Animator on PlayerSprite; the name of its current layer-0 clip is how this script tells
    /// whether the dragon is fainting, down or winning.
    /// </summary>
    private Animator playerAnim;

    /// <summary>
    /// One flame object per facing; Attack enables the one matching facing, and Update disables all
    /// four when attackTimer runs out.
    /// </summary>
    [SerializeField] private GameObject fireLeft;
    [SerializeField] private GameObject fireRight;
    [SerializeField] private GameObject fireUp;
    [SerializeField] private GameObject fireDown;

    private float attackTimer;
    private bool attacking;

    /// <summary>
    /// moveSpeed is reset from these every alive frame depending on quicksand, and it also sets how
    /// fast jumps and grave hops progress.
    /// </summary>
    [SerializeField] private float baseSpeed = 4f;
    [SerializeField] private float slowSpeed = 2f;
    private float moveSpeed = 4f;
    /// <summary>
    /// Gates FixedUpdate movement, attacks and jumps; attacks, knockback, drowning, death and the
    /// egg pickup clear it.
    /// </summary>
    private bool allowMove = true;
    /// <summary>
    /// These derive the cast offsets, sphere radii and stop offsets in MovementType, Knockback and
    /// Jump; raycastSize is the cast length.
    /// </summary>
    [SerializeField] private float spriteWidth = 1f;
    [SerializeField] private float spriteHeight = 1f;
    [SerializeField] private float raycastSize = 1f;
    [SerializeField] private float attackSpeed = 1f;

    private UIScript inventory;

    /// <summary>
    /// Always one of "Left", "Right", "Up", "Down"; it is appended to state names such as
    /// "PlayerMove" + facing, so the Animator needs a state for each.
    /// </summary>
    private string facing = "Down";
    /// <summary>
    /// "none" when the player can be hurt, a direction while being pushed back, and "invuln" during
    /// the blink period that follows.
    /// </summary>
    private string knockbackDir = "none";
    [SerializeField] private float knockbackLength = 0.1f;
    private float knockbackTimer;
    [SerializeField] private float knockbackSpeed = 2f;
    [SerializeField] private float invulnLength = 1f;
    private float invulnTimer;

    [SerializeField] private GameObject fireball;
    private GameObject curProjectile;

    /// <summary>
    /// A most-recent-first list of held direction keys; dirPriority1 is the direction the player
    /// walks and faces.
    /// </summary>
    private string dirPriority1 = "none";
    private string dirPriority2 = "none";
    private string dirPriority3 = "none";
    private string dirPriority4 = "none";

    /// <summary>
    /// Both hold "false" or a direction; MovementType does nothing for "false" because it matches
    /// no branch.
    /// </summary>
    private string sliding = "false";
    private string windMovement = "false";

    /// <summary>
    /// "false" or the direction of the current jump; jumpDistance counts down from 2 to 0 over one
    /// jump.
    /// </summary>
    private string jumping = "false";
    private float jumpDistance = 2f;

    [SerializeField] private float jumpHeight = 0.5f;
    /// <summary>
    /// Counts of overlapping trigger volumes with these tags, raised on enter and lowered on exit,
    /// so overlapping tiles don't end the effect early.
    /// </summary>
    private int quicksand;
    private int ice;

    /// <summary>
    /// While true, Update disables the player's BoxCollider and keeps resetting invulnerability
    /// each frame.
    /// </summary>
    private bool captured;

    [SerializeField] private GameObject PlayerSprite;
    [SerializeField] private GameObject PlayerShadow;

    /// <summary>
    /// Sprite lift of the normal jump, reported by CurrentHeight.
    /// </summary>
    private float curJumpHeight;

    /// <summary>
    /// Set by Jump when the landing check finds water; while jumping it drops layer 9 from
    /// MovementMethod's cast so the jump is not stopped by that water.
    /// </summary>
    private bool atWatersEdge;

    /// <summary>
    /// CurGrave is the grave being hopped into; once the hop ends, inGrave is true and
    /// MovementMethod does nothing.
    /// </summary>
    private GameObject CurGrave;
    private bool inGrave;

    /// <summary>
    /// Water and lava colliders the player trigger has entered; Update prunes entries more than 1
    /// unit away on either axis.
    /// </summary>
    private List<GameObject> WaterList = new List<GameObject>();

    /// <summary>
    /// Start time and end points of the grave hop that Update interpolates.
    /// </summary>
    private float graveJumpStartTime;
    private Vector3 graveJumpStartPos;
    private Vector3 graveJumpEndPos;

    /// <summary>
    /// The jump direction saved when a jump lands while ice &gt; 0; OnTriggerStay turns it into a
    /// slide.
    /// </summary>
    private string landing = "false";

    /// <summary>
    /// Recomputed each alive frame from WaterList; only movement passed with blockedByWater true
    /// (input and wind) honours them.
    /// </summary>
    private bool blockLeftMovement;
    private bool blockRightMovement;
    private bool blockUpMovement;
    private bool blockDownMovement;

    private Vector3 cameraPos;
    private Transform camTransform;

    /// <summary>
    /// "Spawn" grows the mask, "Idle" leaves it alone, "Shrink" closes it on death or win.
    /// </summary>
    private string circleState = "Spawn";
    [SerializeField] private GameObject circleSpriteMask;

    [SerializeField] private GameObject MusicObj;
    private AudioSource musicSource;
    private MusicController musicControl;

    private SpriteRenderer dragonRend;
    private Color baseColor;

    /// <summary>
    /// Sign of the colour pulse at 1 health; it flips when blue drops to 0.25 or climbs back to 1.
    /// </summary>
    private int lowHealthFeedback = -1;

    /// <summary>
    /// Positive while the player is sinking; Update counts it down and respawns the player at zero.
    /// </summary>
    private float drownTimer;
    [SerializeField] private float drownLength = 1.5f;

    /// <summary>
    /// Set when hurt by an object named "Rot"; that hit does no damage and Knockback cancels the
    /// invulnerability that follows it.
    /// </summary>
    private bool rotBounce = false;
    
    [SerializeField] private GameObject DeathAudio;

    [SerializeField] private GameObject JumpSFXObj;
    private AudioSource jumpAudio;

    /// <summary>
    /// Set through ScreenMoving; the pause key is ignored while true.
    /// </summary>
    private bool screenTransition;

    private GameObject PauseMenu;

    /// <summary>
    /// deathDist is the player-to-camera-centre distance at the moment of fainting and scales the
    /// pull speed in the death sequence.
    /// </summary>
    private Vector2 gameOverVector;
    private float deathDist;
    private bool gameOver;

    private bool gameWon;

    /// <summary>
    /// Sprite whose alpha Update raises to fade the view to black after the final win.
    /// </summary>
    private SpriteRenderer hudFade;
    private Color hudAlpha;

    /// <summary>
    /// Number of crack volumes underfoot; when nonzero, the next respawn point becomes entrancePos
    /// instead of the current position.
    /// </summary>
    private int cracks;

    /// <summary>
    /// Player position on the frame the camera last moved, used as the respawn point for cracks.
    /// </summary>
    private Vector3 entrancePos;

    private Vector3 prevCamPos;

    /// <summary>
    /// Where drowning returns the player; set when a jump starts and when drowning starts over a
    /// crack.
    /// </summary>
    private Vector3 respawnPos;

    private BoxCollider playerCollision;

    void Start()
    {
        //Initalize stuff
        moveSpeed = baseSpeed;
        playerAnim = PlayerSprite.GetComponent<Animator>();
        dragonRend = PlayerSprite.GetComponent<SpriteRenderer>();
        baseColor = dragonRend.color;
        inventory = GameObject.FindObjectOfType<UIScript>();
        camTransform = Camera.main.transform;
        musicSource = MusicObj.GetComponent<AudioSource>();
        musicControl = MusicObj.GetComponent<MusicController>();
        jumpAudio = JumpSFXObj.GetComponent<AudioSource>();
        // FindObjectsOfTypeAll also returns inactive objects, so the hidden pause menu is found;
        // index 0 throws if none exists.
        PauseMenu = Resources.FindObjectsOfTypeAll<PauseMenu>()[0].gameObject;
        // Depends on the camera's child at index 10 carrying the SpriteRenderer used for the end
        // fade.
        hudFade = camTransform.GetChild(10).GetComponent<SpriteRenderer>();
        // Black with zero alpha, so the fade starts invisible.
        hudAlpha = Color.black;
        hudAlpha.a = 0f;
        playerCollision = GetComponent<BoxCollider>();
    }

    void Update()
    {
        // The collider is switched only when it disagrees with captured, so it is not toggled
        // every frame.
        if(captured == true && playerCollision.enabled == true)
        {
            playerCollision.enabled = false;
        } 
        else if(captured == false && playerCollision.enabled == false)
        {
            playerCollision.enabled = true;
        }

        // A change in camera position marks a new view, so the player's position on that frame
        // becomes entrancePos.
        if(prevCamPos != camTransform.position)
        {
            prevCamPos = camTransform.position;
            entrancePos =  transform.position;
        }

        // Pausing sets timeScale to 0 and pauses all audio; pressing again restores both.
        if(Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
        {
            if(screenTransition == false)
            {
                if(Time.timeScale == 1f)
                {
                    // Pausing is refused while the down, faint or win clip plays; reading clip
                    // info [0] throws if layer 0 has no clip.
                    if(playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name != "DragonDown" && playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name != "DragonFaint" && playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name != "DragonWin")
                    {
                        AudioListener.pause = true;
                        Time.timeScale = 0f;
                        PauseMenu.SetActive(true);
                    }
                }
                else
                {
                    Time.timeScale = 1f;
                    AudioListener.pause = false;
                    PauseMenu.SetActive(false);
                }
            }
        }
        // Grows the mask by 300 per second and stops at 250, so from zero the opening takes about
        // 0.83 s.
        if(circleState == "Spawn")
        {
            circleSpriteMask.transform.localScale += new Vector3(300f, 300f, 0f) * Time.deltaTime;

            if(circleSpriteMask.transform.localScale.x >= 250f)
            {
                circleState = "Idle";
            }
        } else if(circleState == "Shrink")
        {
            
            
            // Once the mask has closed, the clip decides between the win and game-over outcomes.
            if(circleSpriteMask.transform.localScale.x <= 0f)
            {
                circleSpriteMask.transform.localScale = new Vector3(0f, 0f, 0f);            

                // A win records progress; on level 4 the progress singleton is destroyed and scene
                // 2 loads, on any other level scene 1 loads.
                if(playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "DragonWin")
                {
                    ProgressManager.Instance.LevelComplete();
                    if(ProgressManager.Instance.CurrentLevel() == 4)
                    {
                        Destroy(ProgressManager.Instance);
                        SceneManager.LoadScene(2);
                    }
                    else
                    {
                        SceneManager.LoadScene(1);
                    }
                }
                else if(playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "DragonDown" && gameOver == false)
                {
                    // The pull target is the camera position offset by (1.30, 1).
                    Vector2 camCenter = (Vector2) camTransform.position + new Vector2(1.30f, 1f);
                    Vector2 playerPos = transform.position;

                    // At the start the distance equals deathDist, giving 10 units per second; it
                    // eases toward 1 near the centre. For example, deathDist 4 and distance 2 give
                    // 2/4*9+1 = 5.5.
                    float pushSpeed = Vector2.Distance(playerPos, camCenter) / deathDist * 9f + 1f;

                    transform.position = Vector3.MoveTowards(playerPos, camCenter, Time.deltaTime * pushSpeed);

                    // playerPos is read before the move, so arrival is detected on the frame after
                    // the player reaches the centre; gameOver keeps this block from running again.
                    if(playerPos == camCenter)
                    {
                        Destroy(ProgressManager.Instance);
                        gameOver = true;
                        Time.timeScale = 1f;
                        AudioListener.pause = false;
                        PauseMenu.SetActive(false);
                        Resources.FindObjectsOfTypeAll<GameOverMenu>()[0].gameObject.SetActive(true);
                        
                    }
                } 
            }
            else if(playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "DragonDown" || playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "DragonWin")
            {
                // Shrinks by 100 per second only while the down or win clip plays, so the mask
                // waits until the Animator has moved from the faint clip to the down clip; from 10
                // it takes 0.1 s, from 20 it takes 0.2 s.
                circleSpriteMask.transform.localScale -= new Vector3(100f, 100f, 0f) * Time.deltaTime;
            }
        } else if(inventory.GetHealth() <= 0)
        {
            // Reached only when not spawning or shrinking, and setting circleState to Shrink makes
            // it run once per death.
            circleSpriteMask.transform.localScale = new Vector3(10f, 10f, 0f);
            dragonRend.sortingLayerName = "UI";
            playerAnim.Play("DragonFaint");
            circleState = "Shrink";
            musicSource.Stop();
            DeathAudio.SetActive(true);
            allowMove = false;

            Vector2 camCenter = (Vector2) camTransform.position + new Vector2(1.30f, 1f);
            Vector2 playerPos = transform.position;

            deathDist = Vector2.Distance(playerPos, camCenter);
            gameOverVector = new Vector2(camCenter.x - playerPos.x, camCenter.y - playerPos.y).normalized;

            fireLeft.SetActive(false);
            fireRight.SetActive(false);
            fireUp.SetActive(false);
            fireDown.SetActive(false);
            
            jumping = "false";
            // The root is moved to the sprite's visible spot and the sprite's offset is zeroed, so
            // a faint in mid-jump stays where it was seen.
            transform.position = PlayerSprite.transform.position;
            PlayerSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
            PlayerShadow.SetActive(false);
        }

        // Colour feedback is skipped while drowning, because drowning controls the alpha itself.
        if(drownTimer <= 0f)
            {
                // At 1 health, alpha is forced to 1 and green and blue move by 2 per second in the
                // pulse's direction; starting from white, blue falls from 1 to 0.25 in 0.375 s.
                if(inventory.GetHealth() == 1)
                {
                    Color tempColor = dragonRend.color;
                    tempColor.a = 1f;
                    dragonRend.color = tempColor;
                    dragonRend.color += new Color(0f, 2f, 2f, 0f) * Time.deltaTime * lowHealthFeedback;

                    if(dragonRend.color.b <= 0.25f)
                    {
                        lowHealthFeedback = 1;
                    }

                    if(dragonRend.color.b >= 1f)
                    {
                        lowHealthFeedback = -1;
                    }
                }
                //Reset to base color when not in knockback or out of health
                else if(knockbackDir == "none" || inventory.GetHealth() <= 0) 
                {
                    dragonRend.color = baseColor;
                }
            }

        // Everything below except the win pan runs only while health is above zero.
        if(inventory.GetHealth() > 0)
        {
            //Quicksand onto other stuff
            if(quicksand > 0 && IsJumping() == false)
            {
                moveSpeed = slowSpeed;
            }
            else if(quicksand < 0)
            {
                // A negative count (more exits than enters) is clamped to 0; moveSpeed is left
                // unchanged for that frame.
                quicksand = 0;
            }
            else
            {
                moveSpeed = baseSpeed;
            }

            //Input, attack, and movement
            if(Time.timeScale != 0) InputManager();
            
            // InputManager above is skipped while timeScale is 0. attackTimer is set to exactly 0
            // when an attack ends, which the facing check further down tests.
            if(attacking == true)
            {
                if(attackTimer > 0f)
                {
                    attackTimer -= Time.deltaTime;
                } else
                {
                    attackTimer = 0f;
                    fireLeft.SetActive(false);
                    fireRight.SetActive(false);
                    fireUp.SetActive(false);
                    fireDown.SetActive(false);
                    AllowMovement(true);
                    attacking = false;
                }
            }

            //Jumping stuff
            if(jumping != "false")
            {
                // Progress falls at moveSpeed per second, so at speed 4 a jump of 2 units lasts
                // 0.5 s.
                jumpDistance -= Time.deltaTime * moveSpeed;

                // During the first half the height rises from 0 to jumpHeight, then falls back;
                // with jumpHeight 0.5 and jumpDistance 1.5 the lift is 0.5 * 0.5 = 0.25.
                if(2 - jumpDistance < 1)
                {
                    curJumpHeight = jumpHeight * (2f - jumpDistance);

                    PlayerSprite.transform.localPosition = new Vector3(0f, curJumpHeight, 0f);
                } else if(jumpDistance > 0)
                {
                    curJumpHeight = jumpHeight * jumpDistance;

                    PlayerSprite.transform.localPosition = new Vector3(0f, curJumpHeight, 0f);
                } else if(jumpDistance <= 0)
                {
                    PlayerSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
                    PlayerShadow.SetActive(false);
                    jumpDistance = 2f;
                    // Landing while on ice stores the jump direction so OnTriggerStay can start a
                    // slide that way.
                    if(ice > 0)
                    {
                        landing = jumping;
                    }
                    atWatersEdge = false;
                    jumping = "false";
                    jumpDistance = 2f;
                }
            }

            //Grave jumping stuff
            if(CurGrave != null && inGrave == false)
            {
                // Calculate how far along the path the object has travelled
                Vector2 posA = graveJumpStartPos;
                Vector2 posB = graveJumpEndPos;
                // Fraction of the hop done is elapsed time * moveSpeed / hop length; with a hop of
                // 2 units at speed 4 it reaches 1 after 0.5 s.
                float journeyDist = (Time.time - graveJumpStartTime) / Vector2.Distance(posA, posB) * moveSpeed;

                // Set our position as a fraction of the distance between the markers
                Vector2 center = Vector2.Lerp(posA, posB, journeyDist);
                gameObject.transform.position = new Vector3(center.x, center.y, transform.position.z);

                // The lift peaks at half of jumpHeight at the midpoint and returns to 0 at the
                // end.
                if(journeyDist < 0.5f)
                {
                    PlayerSprite.transform.localPosition = new Vector3(0, jumpHeight * journeyDist, 0);
                } 
                else if(journeyDist < 1f)
                {
                    PlayerSprite.transform.localPosition = new Vector3(0, jumpHeight * (1 - journeyDist), 0);
                }
                else if(journeyDist >= 1f)
                {
                    gameObject.transform.position = new Vector3(posB.x, posB.y, transform.position.z);
                    // Snaps exactly to the grave's position and marks the player as in the grave,
                    // which freezes movement and shows the eyes animation.
                    inGrave = true;
                    
                    PlayerSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
                    PlayerShadow.SetActive(false);
                }
            }

            // Knockback runs every frame while the player is pushed or invulnerable.
            if(knockbackDir != "none")
            {
                Knockback();
            }

            // Facing follows the newest held key, except during a jump or while an attack is
            // running.
            if(dirPriority1 != "none" && jumping == "false" && attackTimer == 0f)
            {
                facing = dirPriority1;
            }

            
            // Animation priority is hurt, then grave eyes, then jump, then walk; when movement is
            // off and none apply, nothing is played, so clips such as win or attack keep running.
            if(knockbackTimer > 0f)
            {
                playerAnim.Play("DragonHurt" + facing);
            } else if(inGrave == true)
            {
                playerAnim.Play("DragonEyes" + facing);
            } else if(jumping != "false")
            {
                playerAnim.Play("DragonJump" + facing);
            } else if(allowMove == true)
            {
                playerAnim.Play("PlayerMove" + facing);
            }

            //Water block movement direction if close enough
            blockLeftMovement = false;
            blockRightMovement = false;
            blockUpMovement = false;
            blockDownMovement = false;
            
            // The loop runs backward so removing an entry does not skip the next one.
            if(WaterList.Count > 0)
            {
                bool drownCounted = false; //the drown timer counts once a frame, however many water tiles are near
                for(int i = WaterList.Count - 1; i >= 0; i--)
                {
                    float xRelation = transform.position.x - WaterList[i].transform.position.x;
                    float yRelation = transform.position.y - WaterList[i].transform.position.y;

                    // Only entries tagged Water are handled here; an object added because it is
                    // named Lava is kept in the list but not tested.
                    if(WaterList[i].CompareTag("Water"))
                    {
                        // Water farther than 1 unit on either axis is dropped from the list.
                        if(Mathf.Abs(xRelation) > 1f || Mathf.Abs(yRelation) > 1f)
                        {
                            WaterList.Remove(WaterList[i]);
                        }
                        else if(Mathf.Abs(xRelation) >= Mathf.Abs(yRelation))
                        {
                            // The dominant axis decides which direction is blocked, and only
                            // within 0.8 units; for example, 0.6 to the right of a tile and 0.2
                            // above it blocks moving left.
                            if(Mathf.Abs(xRelation) < 0.8f)
                            {
                                    if(xRelation > 0f)
                                    {
                                        blockLeftMovement = true;
                                    } else
                                    {
                                        blockRightMovement = true;
                                    }
                            }
                        }
                        else if(Mathf.Abs(yRelation) < 0.8f)
                        {
                            if(yRelation > 0f)
                            {
                                blockDownMovement = true;
                            } else
                            {
                                blockUpMovement = true;
                            }
                        }

                        // Sinking starts when the centre is within 0.5 horizontally and between
                        // 0.25 below and 0.75 above the tile's centre, and the player is not
                        // jumping.
                        if(drownTimer <= 0f)
                        {
                            if(Mathf.Abs(xRelation) <= 0.5f && yRelation >= -0.25f && yRelation <= 0.75f && IsJumping() == false){
                                transform.position += transform.forward * -0.1f;
                                // Over a crack, the respawn point becomes the screen entrance and
                                // the crack count is reset.
                                if(cracks > 0){
                                    respawnPos = entrancePos;
                                    cracks = 0;
                                }
                                allowMove = false;
                                drownTimer = drownLength;
                                drownCounted = true;
                                dragonRend.color = new Color(1f, 1f, 1f, 0f);
                                PlayerShadow.SetActive(true);
                            }
                        } else if(drownCounted == false) {
                            // With drownLength 1.5 the player stays hidden for 1.5 s, then returns
                            // to respawnPos, loses health and starts the invulnerable blink.
                            drownCounted = true;
                            drownTimer -= Time.deltaTime;

                            if(drownTimer <= 0f)
                            {
                                transform.position = respawnPos;
                                allowMove = true;
                                PlayerShadow.SetActive(false);
                                inventory.TakeDamage();
                                knockbackDir = "invuln";
                                invulnTimer = invulnLength;
                                dragonRend.color = new Color(1f, 0.75f, 0.75f, 0.75f);
                            }
                        }
                            
                    }
                    
                }
            }

            // While held, invulnerability is renewed every frame and the tint is cleared, so enemy
            // contact cannot hurt the player.
            if(captured == true)
            {
                knockbackDir = "invuln";
                invulnTimer = invulnLength;
                dragonRend.color = new Color(1f, 1f, 1f, 1f);
            }

            //Ice and slide sanity check
            if(ice <= 0)
            {
                // Off all ice, a slide or pending ice landing is cancelled and a negative count is
                // clamped.
                ice = 0;
                landing = "false";
                sliding = "false";
            }
        }
        // After the last level's win, the camera pans toward the player at 1 unit per second and
        // the view fades to black in about 1 s.
        if(gameWon == true)
        {
            camTransform.position = Vector3.MoveTowards(camTransform.position, new Vector3(transform.position.x, transform.position.y, camTransform.position.z), Time.deltaTime);
            hudAlpha.a += Time.deltaTime;
            hudFade.color = hudAlpha;
        }
    }

    //Handles physics-based movement, like sliding
    void FixedUpdate()
    {
        // Wind moves first and can be stopped by water; then either the input direction (only when
        // not jumping) plus the jump direction, or the slide alone. Each call adds its own step,
        // so wind and walking combine.
        if(inventory.GetHealth() > 0 && allowMove == true)
        {
            MovementType(windMovement, true);

            if(sliding == "false")
            {
                if(jumping == "false")
                {   
                    MovementType(dirPriority1, true);
                }
                
                MovementType(jumping, false);
            } else 
            {
                MovementType(sliding, false);
            }
        }
    }

    //Direction of movement processor
    void MovementType(string movement, bool blockedByWater)
    {
        // Sideways casts start a quarter-height below centre with radius 0.245; up casts from
        // half-height and down from centre. With spriteWidth 1, the left stop point is 0.833 right
        // of the blocking tile's centre.
        if(movement == "Left"){
                if(blockedByWater == false || blockLeftMovement == false) MovementMethod(spriteHeight / 4, 0.245f, transform.right, -1, 0.5f + spriteWidth / 3);
                
            }
            if(movement == "Right"){
                if(blockedByWater == false || blockRightMovement == false) MovementMethod(spriteHeight / 4, 0.245f, transform.right, 1, -(0.5f + spriteWidth / 3));
            }
            if(movement == "Up"){
                if(blockedByWater == false || blockUpMovement == false) MovementMethod(spriteHeight / 2, spriteWidth / 3.1f, transform.up, 1, -0.51f);
            }
            if(movement == "Down"){
                if(blockedByWater == false || blockDownMovement == false) MovementMethod(0, spriteWidth / 3.1f, transform.up, -1, 0.5f + spriteHeight / 2);
            }
    }

    //Actual movement and obstacle raycasting for player
    void MovementMethod(float castOffset, float sphereRadius, Vector3 movementAxis, int direction, float stopOffset){
        
        // Inside a grave no movement happens, knockback included.
        if(inGrave == false)
        {
            // Layers 8 and 9 block normally; a jump that started at water's edge only checks layer
            // 8.
            int layerMask = 1 << 8 | 1 << 9;

            if(IsJumping() == true && atWatersEdge == true)
            {
                layerMask = 1 << 8;
            }

            if(Physics.SphereCast(transform.position - new Vector3(0, castOffset, 0), sphereRadius, movementAxis * direction, out checkObstacles, raycastSize, layerMask))
            {
                float xPos = transform.position.x;
                float yPos = transform.position.y;
                float distToContact;

                // The snap is applied only along the axis of movement; the other coordinate keeps
                // its current value.
                if(movementAxis == transform.right)
                {
                    xPos = checkObstacles.collider.gameObject.transform.position.x + stopOffset;
                    // How far the stop point lies beyond the position after this step; zero or
                    // less means the step would reach it. Moving right toward a tile at x 5 with
                    // offset -0.833 gives a stop of 4.167; from 4.1 with a step of 0.08 the result
                    // is -0.013, so the player snaps.
                    distToContact = direction * (xPos - (transform.position.x + direction * Time.deltaTime * moveSpeed));
                } else 
                {
                    yPos = checkObstacles.collider.gameObject.transform.position.y + stopOffset;
                    distToContact = direction * (yPos - (transform.position.y + direction * Time.deltaTime * moveSpeed));
                }

                // Only Wall, Water, Darkness and Grave tags block, and snapping also ends a slide;
                // anything else hit is walked past.
                if(distToContact <= 0f && (checkObstacles.collider.gameObject.CompareTag("Wall") || checkObstacles.collider.gameObject.CompareTag("Water") || checkObstacles.collider.gameObject.CompareTag("Darkness") || checkObstacles.collider.gameObject.CompareTag("Grave"))){
                    transform.position = new Vector3(xPos, yPos, transform.position.z);
                    sliding = "false";
                }
                else
                {
                    // On ice, any step that was not stopped turns into a slide in the same
                    // direction.
                    transform.position += movementAxis * direction * Time.deltaTime * moveSpeed;

                    if(ice > 0)
                    {
                        StartSliding(movementAxis, direction);
                    }
                }
            } else {

                transform.position += movementAxis * direction * Time.deltaTime * moveSpeed;

                if(ice > 0)
                {
                    StartSliding(movementAxis, direction);
                }
            }
        }
    }

    //Sets up sliding for ice
    void StartSliding(Vector3 movementAxis, int axisDirection)
    {
        // The moving direction is matched against the transform's own axes to get the direction
        // name that FixedUpdate keeps applying.
        Vector3 movingDirection = movementAxis * axisDirection;

         if(movingDirection == -transform.right)
        {
            sliding = "Left";
        }

        if(movingDirection == transform.right)
        {
            sliding = "Right";
        }

        if(movingDirection == transform.up)
        {
            sliding = "Up";
        }

        if(movingDirection == -transform.up)
        {
            sliding = "Down";
        }
    }

    //Handles player input
    void InputManager()
    {
        // Key down pushes the direction onto the list; a frame where neither of its keys is held
        // removes it.
        if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            MovementPrioritizer("Left", true);
        }

        if(!Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.A))
        {
            MovementPrioritizer("Left", false);
        }

        if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            MovementPrioritizer("Right", true);
        }

        if(!Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.D))
        {
            MovementPrioritizer("Right", false);
        }

        if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            MovementPrioritizer("Up", true);
        }

        if(!Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.W))
        {
            MovementPrioritizer("Up", false);
        }

        if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
        {
            MovementPrioritizer("Down", true);
        }

        if(!Input.GetKey(KeyCode.DownArrow) && !Input.GetKey(KeyCode.S))
        {
            MovementPrioritizer("Down", false);
        }

        // Attacking needs free movement, a true result from the inventory's BurnBushes check, and
        // no jump, slide or grave.
        if(Input.GetKeyDown(KeyCode.Space) && allowMove == true && inventory.BurnBushes() == true && IsJumping() == false && IsSliding() == "false" && IsInGrave() == false)
        {
            Attack();
        }

        if(Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Slash))
        {
            // Jumping needs free movement and a true result from the inventory's OverWater check;
            // Jump adds its own conditions.
            if(allowMove == true && inventory.OverWater() == true)
            {
                Jump();
            }
        }
    }

    //Basic movement priority stuff
    void MovementPrioritizer(string direction, bool held)
    {
        // A press moves every entry down one slot and puts the new direction first; whatever was
        // fourth is lost.
        if(held == true)
        {
            dirPriority4 = dirPriority3;
            dirPriority3 = dirPriority2;
            dirPriority2 = dirPriority1;
            dirPriority1 = direction;
        } else
        {
            // A release removes the first slot that matches and moves the later slots up; for
            // example, Right, Up, Left, none with Up released becomes Right, Left, none, none.
            bool middlefill = false;

            if(dirPriority1 == direction)
            {
                dirPriority1 = dirPriority2;
                middlefill = true;
            }

            if(dirPriority2 == direction || middlefill == true)
            {
                dirPriority2 = dirPriority3;
                middlefill = true;
            }
            
            if(dirPriority3 == direction || middlefill == true)
            {
                dirPriority3 = dirPriority4;
            }
            
            dirPriority4 = "none";
        }
    }

    //Stop movement from player and water collisions
    public void AllowMovement(bool canMove)
    {
        allowMove = canMove;
    }

    //Attack spawn logic
    void Attack()
    {
        // Movement stays off until Update sees attackTimer run out.
        AllowMovement(false);

        // The fireball's z rotation for each facing: Up 0, Left 90, Down 180, Right 270, applied
        // on top of the player's rotation.
        float angle = 0f;

        if(facing == "Left")
        {
            fireLeft.SetActive(true);
            angle = 90f;
        } else if(facing == "Right")
        {
            fireRight.SetActive(true);
            angle = 270f;
        } else if(facing == "Up")
        {
            fireUp.SetActive(true);
            angle = 0f;
        } else if(facing == "Down")
        {
            fireDown.SetActive(true);
            angle = 180f;
        }

        // Only one fireball exists at a time; Unity's == on a destroyed object returns true
        // against null, so a new one can spawn after the old one is gone.
        if(inventory.BetterAttack() == true && curProjectile == null)
        {
            curProjectile = Instantiate(fireball, gameObject.transform.position, transform.rotation * Quaternion.Euler(0f,0f,angle));
        }

        attackTimer = attackSpeed;
        attacking = true;
    }

    //Jump logic abd sprite obstacle check on land
    void Jump()
    {
        // No jump from quicksand, during a slide or while already jumping.
        if(quicksand == 0 && sliding == "false" && jumping == "false")
        {
            // From inside a grave, jumping up is refused; any other direction leaves the grave.
            if(inGrave == false || !(facing == "Up"))
            {
                // Over a crack the respawn point is the screen entrance; otherwise it is the
                // take-off spot.
                if(cracks > 0){
                    respawnPos = entrancePos;
                    cracks = 0;
                }
                else
                {
                    respawnPos = transform.position;
                }

                CurGrave = null;
                inGrave = false;
                jumping = facing;
                jumpAudio.Play();
                PlayerShadow.SetActive(true);

                //Destination obstacle check

                RaycastHit obstacle;
                obstacle = new RaycastHit();

                // The landing check looks only at layer 9, using the same offsets and radii as
                // MovementMethod for each direction.
                int layerMask = 1 << 9;
                Vector3 axis = transform.right;
                int direction = 1;

                float stopOffset = 0f;

                if(jumping == "Left")
                {
                    direction = -1;
                    stopOffset = 0.5f + spriteWidth / 3;

                    Physics.SphereCast(transform.position - new Vector3(0, spriteHeight / 4, 0), 0.245f, axis * direction, out obstacle, raycastSize, layerMask);
                }

                if(jumping == "Right")
                {
                    stopOffset = -(0.5f + spriteWidth / 3);
                    Physics.SphereCast(transform.position - new Vector3(0, spriteHeight / 4, 0), 0.245f, axis, out obstacle, raycastSize, layerMask);
                }

                if(jumping == "Up")
                {
                    axis = transform.up;
                    stopOffset = -0.51f;

                    Physics.SphereCast(transform.position - new Vector3(0, spriteHeight / 2, 0), spriteWidth / 3.1f, axis, out obstacle, raycastSize, layerMask);
                }

                if(jumping == "Down")
                {
                    axis = transform.up;
                    direction = -1;
                    stopOffset = 0.5f + spriteHeight / 2;

                    Physics.SphereCast(transform.position - new Vector3(0, 0, 0), spriteWidth / 3.1f, axis * direction, out obstacle, raycastSize, layerMask);
                }

                // obstacle starts as a default RaycastHit, so its transform stays null when no
                // cast hit anything.
                if(obstacle.transform != null)
                {
                    float distToContact = 1f;

                    if(axis == transform.right)
                    {
                        // Same distance formula as MovementMethod, but here it only decides
                        // whether the obstacle is adjacent.
                        distToContact = direction * ((obstacle.collider.gameObject.transform.position.x + stopOffset) - (transform.position.x + direction * Time.deltaTime * moveSpeed));
                    } else 
                    {
                        distToContact = direction * ((obstacle.collider.gameObject.transform.position.y + stopOffset) - (transform.position.y + direction * Time.deltaTime * moveSpeed));
                    }

                    float magLimitOffset = 0f;

                    if(axis == transform.right)
                    {
                        magLimitOffset = 0.34f;
                    } else 
                    {
                        magLimitOffset = 0.49f;
                    }

                    // The tolerance is 0.34 sideways and 0.49 vertically.
                    if(distToContact <= magLimitOffset)
                    {
                        // Adjacent water lets MovementMethod ignore layer 9 for this jump so it
                        // carries over.
                        if(obstacle.transform.CompareTag("Water"))
                        {
                            atWatersEdge = true;
                        }

                        // A grave named "DugGrave" becomes the hop target: jumping is cleared so
                        // the normal arc stops and Update's grave hop takes over. Any other grave
                        // is ignored.
                        if(obstacle.transform.CompareTag("Grave"))
                        {
                            CurGrave = obstacle.transform.gameObject;
                            if(CurGrave.name == "DugGrave")
                            {
                                jumping = "false";
                                graveJumpStartTime = (Time.time);

                                graveJumpStartPos = transform.position;
                                graveJumpEndPos = CurGrave.transform.position;
                                graveJumpEndPos = new Vector3(graveJumpEndPos.x, graveJumpEndPos.y, transform.position.z);

                                jumpDistance = 1f;
                            } else
                            {
                                CurGrave = null;
                            }
                        }
                    }
                }
                
            }
        }
    }

    //MORE COLLISION
    void OnTriggerEnter(Collider other)
    {
        // Each tag is counted separately, so one collider can raise several counts.
        if(other.CompareTag("Quicksand"))
        {
            quicksand++;
        }
        if(other.CompareTag("Ice"))
        {
            ice++;
        }
        // Water is matched by tag and lava by object name.
        if(other.CompareTag("Water") || other.name == "Lava"){
            WaterList.Add(other.gameObject);
        }
        if(other.CompareTag("Crack"))
        {
            cracks++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Quicksand"))
        {
            quicksand--;
        }
        if(other.CompareTag("Ice"))
        {
            ice--;
        }
        if(other.CompareTag("Water") || other.name == "Lava"){
            WaterList.Remove(other.gameObject);
        }
        if(other.CompareTag("Crack"))
        {
            // Crack counts are clamped at zero because Jump and drowning reset them while the
            // player still overlaps crack volumes.
            cracks--;
            if(cracks < 0)
            {
                cracks = 0;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Standing on a crack on the ground re-arms the count after a reset, so the next jump or
        // drowning uses the entrance as respawn.
        if(other.CompareTag("Crack") && cracks == 0 && jumping == "false")
        {
            cracks = 1;
        }

        // Enemies hurt on contact only when the player is vulnerable, grounded, out of graves and
        // not drowning; in mid-jump only objects named "Pain" hurt.
        if(other.CompareTag("Enemy") && knockbackDir == "none" && jumping == "false" && IsInGrave() == false && drownTimer <= 0)
        {
            GetHurt(other);
        } else if(jumping != "false" && other.name == "Pain" && knockbackDir == "none")
        {
            GetHurt(other);
        }

        // A stored ice landing becomes a slide once the player stands on ice and is neither
        // jumping nor sliding.
        if(other.CompareTag("Ice") && jumping == "false" && sliding == "false" && landing != "false")
        {
            sliding = landing;
            landing = "false";
        }

        // Touching an egg on the ground starts the win: movement stops, the egg is placed one unit
        // above the player and the mask is set to 20; Update shrinks it only once circleState is
        // Shrink, which LevelComplete sets.
        if(IsJumping() == false && allowMove == true && other.CompareTag("Egg"))
        {
            allowMove = false;
            playerAnim.Play("DragonWin");
            musicControl.EggMusic();
            other.transform.position = transform.position + transform.up;
            circleSpriteMask.transform.localScale = new Vector3(20f, 20f, 0f);

            // On level 3 the dragon and egg are drawn on the UI layer and gameWon starts the
            // camera pan and fade.
            if(ProgressManager.Instance.CurrentLevel() == 3)
            {
                dragonRend.sortingLayerName = "UI";
                other.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
                gameWon = true;
            }
        }
    }

    //Flashing on knockback
    void Knockback()
    {
        // Invulnerable phase: a Rot hit ends it at once; otherwise it lasts invulnLength and then
        // the player can be hurt again.
        if(knockbackDir == "invuln")
        {
            if(rotBounce == true)
            {
                invulnTimer = 0f;
                dragonRend.color = baseColor;
                rotBounce = false;
            }

            if(invulnTimer > 0f)
            {
                invulnTimer -= Time.deltaTime;
            } else 
            {
                knockbackDir = "none";
            }
        }
        else if(knockbackDir != "invuln")
        {
            // Push phase: each Update moves one walking step in knockbackDir, through the same
            // blocking as normal movement, for knockbackLength seconds.
            knockbackTimer -= Time.deltaTime;

            if(knockbackTimer > 0f)
            {
                if(knockbackDir == "Left")
                {
                    MovementMethod(spriteHeight / 4, 0.245f, transform.right, -1, 0.5f + spriteWidth / 3);
                }
                else if(knockbackDir == "Right")
                {
                    MovementMethod(spriteHeight / 4, 0.245f, transform.right, 1, -(0.5f + spriteWidth / 3));
                }
                else if(knockbackDir == "Up")
                {
                    MovementMethod(spriteHeight / 2, spriteWidth / 3.1f, transform.up, 1, -0.51f);
                }
                else if(knockbackDir == "Down")
                {
                    MovementMethod(0, spriteWidth / 3.1f, transform.up, -1, 0.5f + spriteHeight / 2);
                }
            } else
            {
                // When the push ends, a pale tint marks the invulnerable blink and movement is
                // given back.
                dragonRend.color = new Color(1f, 0.75f, 0.75f, 0.75f);
                knockbackDir = "invuln";
                invulnTimer = invulnLength;
                allowMove = true;
            }
        }
    }

    //Helper collision shenanigans
    public void GetHurt(Collider other)
    {
        // The player is pushed away from the other collider along the dominant axis; for example,
        // an enemy at (+1, +0.5) gives Left. Equal axes fall through to Down.
        float xRelation = other.transform.position.x - transform.position.x;

        float yRelation = other.transform.position.y - transform.position.y;

        // Contact with an object named "Rot" costs no health but still pushes the player back.
        if(other.name != "Rot")
        {
            inventory.TakeDamage();
        } else
        {
            rotBounce = true;
        }

        if(Mathf.Abs(xRelation) > Mathf.Abs(yRelation) && xRelation > 0f)
        {
            knockbackDir = "Left";
        } else if(Mathf.Abs(xRelation) > Mathf.Abs(yRelation) && xRelation < 0f)
        {
            knockbackDir = "Right";
        } else if(Mathf.Abs(xRelation) < Mathf.Abs(yRelation) && yRelation < 0f)
        {
            knockbackDir = "Up";
        } else
        {
            knockbackDir = "Down";
        }

        knockbackTimer = knockbackLength;
        allowMove = false;
    }

    /// <summary>
    /// A gust during a slide redirects the slide; otherwise it sets a wind direction that
    /// FixedUpdate applies every step. Any state other than "Gust" stops the wind.
    /// </summary>
    public void WindBlowing(string curState, string windDir)
    {

        if(curState == "Gust")
        {
            if(sliding != "false")
            {
                sliding = windDir;
            } else 
            {
                windMovement = windDir;
            }
            
        } else
        {
            windMovement = "false";
        }
    }

    public void CapturePlayer(bool holdingPlayer)
    {
        captured = holdingPlayer;
    }

    public bool IsCaptured()
    {
        return captured;
    }

    public bool IsJumping()
    {
        if(jumping == "false")
        {
            return false;
        }
        return true;
    }

    public string IsSliding()
    {
        return sliding;
    }

    /// <summary>
    /// Starts the invulnerable blink without a push, pulls the player out of any grave and resets
    /// jump progress to a full jump.
    /// </summary>
    public void DamageBlink()
    {
        knockbackDir = "invuln";
        invulnTimer = invulnLength;
        dragonRend.color = new Color(1f, 0.75f, 0.75f, 0.75f);

        inGrave = false;
        CurGrave = null;
        jumpDistance = 2f;
    }

    public bool IsInGrave()
    {
        return inGrave;
    }

    public void ExitGrave()
    {
        CurGrave = null;
        inGrave = false;
    }

    /// <summary>
    /// Uses the same conditions as enemy contact in OnTriggerStay.
    /// </summary>
    public void RoarCheck(Collider other)
    {
        if(knockbackDir == "none" && jumping == "false" && IsInGrave() == false && drownTimer <= 0)
        {
            GetHurt(other);
        }
    }

    /// <summary>
    /// Starts the closing mask; Update finishes the level once it closes while the win clip plays.
    /// </summary>
    public void LevelComplete()
    {
        circleState = "Shrink";
        allowMove = false;
    }

    public void ScreenMoving(bool isMoving)
    {
        screenTransition = isMoving;
    }

    /// <summary>
    /// True during both the push and the blink, not only the blink.
    /// </summary>
    public bool IsInvuln()
    {
        if(knockbackDir != "none")
        {
            return true;
        }

        return false;
    }

    public float CurrentHeight()
    {
        return curJumpHeight;
    }

    /// <summary>
    /// Same clip checks that block pausing in Update.
    /// </summary>
    public bool IsGameOver()
    {
        if(playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "DragonDown" || playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "DragonFaint" || playerAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "DragonWin")
        {
            return true;
        }
        return false;
    }
}
