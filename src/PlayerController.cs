/*
 * Runs the player character: Update reads input, turns the body and starts swings, and FixedUpdate
 * moves a CharacterController relative to the camera and feeds the animator. Sword contacts arrive
 * through LowCut or SwordHit, which compare each object's height with currentSwordHeight and
 * either slice it through CutObject with EzySlice or give bounce feedback. A successful cut of an
 * original object grows the sword through GrowSword, counts objective cuts, may spawn coins and
 * destroys the source object. InitCharacter must run before play so that the upgrades and the
 * round limits are loaded. The swinging flag and the ignoreCuts list are shared across one swing,
 * and StartSwing resets the list.
 */
using Cinemachine;
using DG.Tweening;
using EzySlice;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    //Components
    public static PlayerController instance;

    [Header("Info")]
    private bool lockAction = false;
    /// <summary>
    /// Camera-relative move direction set in FixedUpdate; Update checks it to decide whether the
    /// third-person camera should turn the body.
    /// </summary>
    private Vector3 movement;
    /// <summary>
    /// Velocity handed to SimpleMove; forced to zero while actions are locked.
    /// </summary>
    public Vector3 currentSpeed;
    private CharacterController controller;
    /// <summary>
    /// Switches to true only after right-stick input and back to false only after mouse motion (see
    /// isController).
    /// </summary>
    public bool controllerMove;
    public Vector2 moveInput;

    /// <summary>
    /// Objects whose height is at or below this value get sliced; GrowSword tweens it, SwordScript
    /// scales the blade from it and LowCut uses it to place the cast.
    /// </summary>
    public float currentSwordHeight;

    public CinemachineVirtualCamera[] playerCams;
    public CinemachineVirtualCamera currentCam;
    public Transform targetGroup;
    private Camera mainCam;

    [Header("Sword Stuff")]
    public LayerMask cutRaycast;
    public SwordScript swordScript;
    public Material defaultCapMat;
    public Transform sword;
    /// <summary>
    /// Counts cuts of original objects only and is the input to the growth curve in GrowSword.
    /// </summary>
    public int numOfCuts;
    public int numOfObjectiveCuts;
    public bool swinging = false;
    public float startHeight;
    public float maxHeight;
    /// <summary>
    /// Cut count at which the growth curve is evaluated at 1, i.e. full sword height.
    /// </summary>
    public int cutNum;
    public float growthMultiplier;
    /// <summary>
    /// A percentage: CutObject scales it by 0.01, so 25 gives a 0.25 chance per cut.
    /// </summary>
    public float coinChance;
    /// <summary>
    /// Lower and upper bound for Random.Range on ints, where the upper bound is exclusive: [2, 5]
    /// yields 2 to 4 coins.
    /// </summary>
    public int[] coinRange;

    [Header("Animator")]
    public Animator anim;
    public PlayerAnimatorControl playerAnim;
    /// <summary>
    /// A value of 1 turns off deceleration smoothing in FixedUpdate.
    /// </summary>
    public float friction = 1.0f;

    [Header("Camera")]
    public bool staticCam = true;

    /// <summary>
    /// Pieces produced during the current swing, so scraping over them again does nothing.
    /// </summary>
    private List<Transform> ignoreCuts = new List<Transform>();

    [Header("Save Info")]
    public float swingSpeed = 1f;
    public float moveSpeed = 4f;

    private void Awake()
    {
        mainCam = Camera.main;
        instance = this;
        controller = GetComponent<CharacterController>();
    }

    private void Start()
    {
        // Cinemachine reads all axes through GetAxisCustom, so only "Mouse X" ever returns a
        // value, and it is zero while the round is paused.
        CinemachineCore.GetInputAxis = GetAxisCustom;
        SwitchCameraStyle(staticCam);
    }

    /// <summary>
    /// Depends on GameManager and a loaded RoundManager round; every value is reread, so calling it
    /// again resets the cut counters and the sword height.
    /// </summary>
    public void InitCharacter()
    {
        numOfCuts = 0;
        numOfObjectiveCuts = 0;

        swingSpeed = GameManager.instance.GetUpgrade(0);
        moveSpeed = GameManager.instance.GetUpgrade(1);
        startHeight = RoundManager.instance.round.roundInfo.startHeight;
        maxHeight = RoundManager.instance.round.roundInfo.maxHeight;
        cutNum = RoundManager.instance.round.roundInfo.cutNum;

        growthMultiplier = GameManager.instance.GetUpgrade(2);
        coinChance = GameManager.instance.GetUpgrade(3);
        coinRange = GameManager.instance.GetCoinRange();

        currentSwordHeight = startHeight;

        anim.SetFloat("MoveSpeed", moveSpeed / 2f);
        // Swing animation speed is the inverse of swingSpeed: a value of 2 plays the swing at 0.5
        // speed.
        anim.SetFloat("SwingSpeed", 1 / swingSpeed);
    }

    /// <summary>
    /// Index 0 is the static camera and index 1 the third-person camera; the cursor is locked only
    /// in third person.
    /// </summary>
    public void SwitchCameraStyle(bool staticCamera)
    {
        staticCam = staticCamera;
        playerCams[0].gameObject.SetActive(staticCamera);
        playerCams[1].gameObject.SetActive(!staticCamera);
        currentCam = staticCam ? playerCams[0] : playerCams[1];
        Cursor.lockState = staticCam ? CursorLockMode.None : CursorLockMode.Locked;
    }

    public void VictoryCamera()
    {
        currentCam.gameObject.SetActive(false);
        playerCams[2].gameObject.SetActive(true);

        // The animation trigger fires 2 seconds after the switch to the victory camera at index 2.
        StartCoroutine(SetAnimationTrigger(RoundManager.instance.completedGoal ? "Victory" : "Defeat", 2f));
    }

    public void LockActions(bool locked)
    {
        // Zeroing the blend parameters stops the walk animation, because AnimateCharacter is no
        // longer called while locked.
        if (locked)
        {
            anim.SetFloat("Forward", 0);
            anim.SetFloat("Strafe", 0);
        }
        lockAction = locked;
    }

    private void FixedUpdate()
    {
        if (lockAction)
        {
            // SimpleMove is skipped entirely, so the controller isn't moved at all while locked.
            currentSpeed = Vector3.zero;
            return;
        }
        //Find forwards and right based on camera
        Vector3 forward = mainCam.transform.forward.normalized;
        Vector3 right = mainCam.transform.right.normalized;
        // Flattening to the XZ plane keeps camera pitch from shrinking or tilting movement.
        forward = new Vector3(forward.x, 0, forward.z).normalized;
        right = new Vector3(right.x, 0, right.z).normalized;

        //Multiply them by the respective inputs, making sure player can't move while swinging
        movement = swinging ? Vector3.zero : right * moveInput.x + forward * moveInput.y;

        //Add drag
        Vector3 target = movement.normalized * moveSpeed;
        if (friction != 1)
        {
            // Only slowing down is smoothed; speeding up snaps straight to the target. With
            // friction 2 and a 0.02 s step, the lerp factor is 0.5 when walking and 0.01
            // mid-swing, so the player slides to a halt during a swing.
            if (target.magnitude < controller.velocity.magnitude)
            {
                currentSpeed = Vector3.Lerp(controller.velocity, target, Time.deltaTime * ((swinging ? 1f / friction : 50f / friction)));
            }
            else
            {
                currentSpeed = target;
            }
        }
        else
        {
            currentSpeed = target;
        }
        //Move character
        controller.SimpleMove(currentSpeed);
        AnimateCharacter();
    }

    /// <summary>
    /// The camera is driven by the right stick or the mouse, depending on the input source last
    /// detected.
    /// </summary>
    public float GetAxisCustom(string axisName)
    {
        if (axisName == "Mouse X")
        {
            if (RoundManager.instance.roundPaused)
            {
                return 0;
            }
            return controllerMove ? Input.GetAxis("HorizontalRight") : Input.GetAxis("Mouse X");
        }
        return 0f;
    }

    private void Update()
    {
        //Move input
        moveInput = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        if (lockAction) return;
        //Swing / rotation input

        if (!swinging)
        {
            if(Input.GetButtonDown("Fire1"))
            {
                StartSwing();
            }
            controllerMove = isController();

            //Rotation on the static cam
            if (staticCam)
            {
                Vector2 lookInput = Vector2.zero;
                float rotation = 0;
                if (!controllerMove)
                {
                    // Both points are in 0..1 viewport space, so the angle points from the cursor
                    // toward the player on screen.
                    Vector2 playerScreen = mainCam.WorldToViewportPoint(transform.position);
                    lookInput = mainCam.ScreenToViewportPoint(Input.mousePosition);
                    rotation = AngleBetweenTwoPoints(playerScreen, lookInput);
                }
                else
                {
                    lookInput = new Vector2(Input.GetAxisRaw("HorizontalRight"), Input.GetAxisRaw("VerticalRight"));
                    // For the stick, the angle is atan2(-y, -x): pushing fully right, (1, 0),
                    // gives 180 and so a yaw of -180.
                    rotation = AngleBetweenTwoPoints(Vector2.zero, lookInput);
                }
                // With no look input, the current facing is kept.
                if (lookInput != Vector2.zero)
                {
                    Quaternion target = Quaternion.Euler(new Vector3(0, -rotation, 0));
                    // Lerping by 10 × deltaTime each frame eases the turn exponentially, with no
                    // fixed duration.
                    transform.rotation = Quaternion.Lerp(transform.rotation, target, 10f * Time.deltaTime);
                }
            }
            //Rotation on 3rd person cam
            else if (movement != Vector3.zero)
            {
                // Faces the third-person camera's local yaw plus a 90 degree offset, only while
                // the player is moving.
                Quaternion target = Quaternion.Euler(new Vector3(0, playerCams[1].transform.localEulerAngles.y + 90, 0));
                transform.rotation = Quaternion.Lerp(transform.rotation, target, 10f * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// A hysteresis switch: the mode changes only on motion from the other device, and otherwise
    /// the previous mode is kept.
    /// </summary>
    private bool isController()
    {
        if (controllerMove)
        {
            if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
            {
                return false;
            }
        }
        else
        {
            if (Input.GetAxis("HorizontalRight") != 0 || Input.GetAxis("VerticalRight") != 0)
            {
                return true;
            }
        }
        return controllerMove;
    }

    private void StartSwing()
    {
        if (!swinging)
        {
            // Clearing the list lets pieces from earlier swings be cut again.
            ignoreCuts.Clear();
            swinging = true;
            anim.SetTrigger("Swing");
            SoundManager.instance.PlaySound("swordWoosh");
        }
    }

    /// <summary>
    /// On the static camera the input is remapped to (y, -x) and rotated by the player's yaw minus
    /// the camera's yaw, so Strafe and Forward describe movement relative to the body; in third
    /// person the raw input is used.
    /// </summary>
    private void AnimateCharacter()
    {
        Vector2 direction;
        if (staticCam)
        {
            direction.x = moveInput.y;
            direction.y = -moveInput.x;

            direction = Rotate(direction, transform.eulerAngles.y);
        }
        else
        {
            direction = moveInput;
        }
        anim.SetFloat("Strafe", direction.x, 0.001f, Time.deltaTime);
        anim.SetFloat("Forward", direction.y, 0.001f, Time.deltaTime);
    }

    /// <summary>
    /// Acts on the static instance's animator, not necessarily on this component's own.
    /// </summary>
    public IEnumerator SetAnimationTrigger(string animation, float delay)
    {
        yield return new WaitForSeconds(delay);
        instance.anim.SetTrigger(animation);
    }

    /// <summary>
    /// Rotates about Z by the given angle minus the camera yaw: with a player yaw of 90 and a
    /// camera yaw of 0, the vector turns 90 degrees.
    /// </summary>
    public Vector2 Rotate(Vector2 v, float degrees)
    {
        return Quaternion.Euler(0, 0, degrees + -mainCam.transform.rotation.eulerAngles.y) * v;
    }

    //Called whenever the sword intersects with an object
    public void SwordHit(Transform obj, Vector3 point)
    {
        if (ignoreCuts.Contains(obj)) return;
        playerAnim.PlaySwordHit(point);

        float height = 0;
        if (obj.GetComponent<OverrideHeight>())
        {
            height = obj.GetComponent<OverrideHeight>().newHeight;
        }
        else
        {
            height = obj.GetComponent<Renderer>().bounds.size.y;
        }

        if (height <= currentSwordHeight)
        {
            CutObject(obj.gameObject, height, point);
            SoundManager.instance.PlaySound("swordSlice", AudioGroup.Effects, 1, false, 0.5f, true);
        }
        else if (height < maxHeight)
        {
            SoundManager.instance.PlaySound("bounce", AudioGroup.Effects, Random.Range(0.9f, 1.1f));
            obj.DOPunchScale(obj.localScale * 0.1f, 0.5f);
            EventManager.TriggerEvent("CantCutBig");
        }
    }

    //Custom fast box caster
    public void LowCut()
    {
        float width = swordScript.transform.localScale.y;
        Vector3 scale = new Vector3(width, 0.5f, 0.3f);
        Vector3 pos = transform.position + Vector3.up * (currentSwordHeight / 2f) + -transform.right.normalized * (width / 2 + 1);

        // BoxCastAll takes half extents, so the box is twice the scale in each axis; the cast
        // length is the blade length plus 3.5.
        RaycastHit[] hits = Physics.BoxCastAll(pos, scale, Vector3.down, Quaternion.LookRotation(transform.forward, transform.up), width + 3.5f, cutRaycast.value);

        foreach (RaycastHit one in hits)
        {
            if (one.transform.CompareTag("Ground"))
                continue;

            Vector3 contact = one.point;
            // A hit with distance 0 was overlapping when the cast started and has no usable
            // contact point, so the nearest point on its collider to the player is used instead.
            if (one.distance == 0)
            {
                contact = Physics.ClosestPoint(transform.position, one.collider, one.transform.position, one.transform.rotation);
            }
            SwordHit(one.transform, contact);
        }
    }

    /// <summary>
    /// Returns the tallest world-space Y extent among the colliders, or 0 for an empty array.
    /// </summary>
    private float BiggestCollider(Collider[] cols)
    {
        float biggest = 0f;
        foreach (Collider col in cols)
        {
            if (col.bounds.size.y > biggest)
            {
                biggest = col.bounds.size.y;
            }
        }
        return biggest;
    }

    //Handles the cutting of objects, cutting the EzySlice way (slow)
    private void CutObject(GameObject orig, float height, Vector3 contact)
    {
        // The plane is built in the object's local space from the contact point and the sword's
        // right axis, since the mesh is sliced in local space.
        EzySlice.Plane cut = new EzySlice.Plane();
        //Find the local points where the sword meets the object
        Vector3 localCutPoint = orig.transform.InverseTransformPoint(contact);
        //Get the local rotation of the sword
        Vector3 localCutRot = orig.transform.InverseTransformDirection(sword.right);

        //Calculate the "plane" of the swords cutting
        cut.Compute(localCutPoint, localCutRot);

        //Cut the object
        SlicedHull hull = orig.Slice(cut, defaultCapMat);

        //If it was successful
        if (hull != null)
        {
            GameObject lower = hull.CreateLowerHull(orig, defaultCapMat);
            GameObject upper = hull.CreateUpperHull(orig, defaultCapMat);

            //Add parts to the ignore list so scraping doesn't cut them again
            ignoreCuts.Add(lower.transform);
            ignoreCuts.Add(upper.transform);

            //Move the parts forwards and backwards by the normal
            lower.GetComponent<Rigidbody>().AddForce(-cut.normal * 5, ForceMode.Impulse);
            upper.GetComponent<Rigidbody>().AddForce(cut.normal * 5, ForceMode.Impulse);

            //Get volumes of the objects to measure how accurate the cut was (e.g. did you miss, or cut halfway)
            float volOne = MeshUtility.VolumeOfMesh(lower.GetComponent<MeshFilter>().mesh);
            float volTwo = MeshUtility.VolumeOfMesh(upper.GetComponent<MeshFilter>().mesh);
            float origVol = MeshUtility.VolumeOfMesh(orig.GetComponent<MeshFilter>().mesh);
            // The score is the volume imbalance as a share of the original. Halves of 0.5/0.5 give
            // 0 (rank 0), 0.6/0.4 give 0.2 (rank 1), 0.85/0.15 give 0.7 (rank 2), and 0.8 or more
            // shows nothing.
            float cutQual = Mathf.Abs((volOne - volTwo) / origVol);

            if (UIAnimator.instance)
            {
                if (cutQual < 0.01f)
                {
                    UIAnimator.instance.CutQuality(0);
                }
                else if (cutQual < 0.30f)
                {
                    UIAnimator.instance.CutQuality(1);
                }
                else if (cutQual < 0.80f)
                {
                    UIAnimator.instance.CutQuality(2);
                }
            }

            //Add object scripts to all to handle shrinking and choose between "fix my object" and "destroy my object" functionality
            ObjectScript lowerScript = lower.AddComponent<ObjectScript>();
            ObjectScript upperScript = upper.AddComponent<ObjectScript>();
            lowerScript.StartCoroutine(lowerScript.Shrink());
            upperScript.StartCoroutine(upperScript.Shrink());

            //If theres a cut trigger script, it'll turn the whole thing on
            if (orig.GetComponent<CutTriggerScript>())
            {
                orig.GetComponent<CutTriggerScript>().TriggerObject();
            }

            //If the object isn't orignal...
            bool ogObj = true;
            Color objColor = Color.black;
            if (orig.GetComponent<ObjectScript>())
            {
                ObjectScript script = orig.GetComponent<ObjectScript>();
                ogObj = script.original;
                objColor = script.objColor; //...get the color of the object that was cut (if its not original and...)

                int constantIndex = lower.GetComponent<Renderer>().sharedMaterials.Length - 1; //...all cut objects currently have their cutMat as the last material. this gets that constant material value.

                //Create a material property block
                MaterialPropertyBlock block = new MaterialPropertyBlock();
                block.SetColor("_Color", objColor);

                lower.GetComponent<Renderer>().SetPropertyBlock(block, constantIndex);
                upper.GetComponent<Renderer>().SetPropertyBlock(block, constantIndex);
            }
            //Set the color of the cut objects to the original object
            lowerScript.objColor = objColor;
            upperScript.objColor = objColor;

            //Do stuff that would only happen only when cutting an object that wasn't a duplicate (dupicates are bad :(
            if (ogObj)
            {
                UIManager.instance.UpdateCutObj(orig.transform.GetComponent<MeshFilter>().mesh, height);
                // Growth, objective counting and coins apply only to original objects, so cutting
                // the pieces again gives no progress.
                instance.GrowSword(height);

                AddObjectiveCut(orig.transform);
                if (RoundManager.instance && Random.value < coinChance * 0.01f)
                {
                    int amount = Random.Range(coinRange[0], coinRange[1]);
                    Vector3 pos = orig.transform.position;
                    // Coins appear at the cut object's horizontal position but at the player's
                    // height.
                    pos.y = transform.position.y;

                    RoundManager.instance.SpawnCoins(amount, pos);
                }
            }
            // The source is destroyed last, after every read of its mesh and components.
            Destroy(orig);
        }
    }

    //Handles the tracking of cut objects and updates the UI
    public void GrowSword(float height)
    {
        numOfCuts++;
        float oldHeight = currentSwordHeight;

        float curvePercent = RoundManager.instance.round.roundInfo.levelCurve.Evaluate((float)numOfCuts / cutNum);
        float size = startHeight + (maxHeight - startHeight) * Mathf.Clamp(curvePercent, 0, 1);

        DOTween.To((x) => { currentSwordHeight = x; }, oldHeight, size, 1);
        UIManager.instance.UpdateSwordHeight(size);
    }

    /// <summary>
    /// With objectiveTag set, only Objective-tagged objects count; otherwise every original cut
    /// counts. CheckGoal runs after each cut either way.
    /// </summary>
    private void AddObjectiveCut(Transform obj)
    {
        if (RoundManager.instance)
        {
            if (RoundManager.instance.round.objectiveInfo.objectiveTag)
            {
                if (obj.CompareTag("Objective"))
                {
                    numOfObjectiveCuts++;
                    UIManager.instance.UpdateObjectiveText();
                }
            }
            else
            {
                numOfObjectiveCuts++;
                UIManager.instance.UpdateObjectiveText();
            }
            RoundManager.instance.CheckGoal();
        }
    }

    //Makes controller push rigidbodies
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {

        Rigidbody body = hit.collider.attachedRigidbody;

        //no rigidbody
        if (body == null || body.isKinematic)
            return;

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3)
            return;

        // Calculate push direction from move direction,
        // we only push objects to the sides never up and down
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

        // Apply the push
        body.velocity = pushDir * controller.velocity.magnitude;
    }

    /// <summary>
    /// Returns the angle of the vector from b to a, in degrees from -180 to 180; Vector2 arguments
    /// are widened with z set to 0.
    /// </summary>
    private float AngleBetweenTwoPoints(Vector3 a, Vector3 b)
    {
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
    }
}
