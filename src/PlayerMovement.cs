/*
 * Moves the player with the left stick, handles dashes on a charge system and mirrors the sprites
 * by the right stick. Update earns charges, shows them on two icons and starts a dash on the Dash
 * button. FixedUpdate moves the body along the locked direction until dashDuration runs out, then
 * restores the regular layer and drops the trail.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField]
    private float movementSpeed = 5;
    [SerializeField]
    private float dashSpeed = 15;
    [SerializeField]
    private float dashDuration = 2;
    [SerializeField]
    private float dashCooldown = 5;
    [SerializeField]
    private int maxDashes = 1;

    /// <summary>
    /// These layer names are looked up with LayerMask.NameToLayer; PlayerHealth also switches
    /// between them while the player blinks.
    /// </summary>
    [SerializeField]
    public string regularLayer;
    [SerializeField]
    public string dashingLayer;

    private int dashes;
    private bool dashing;
    private float lastDashTime;
    private float dashCooldownTimer;
    private Vector2 dashDirection = Vector2.zero;

    private Animator anim;
    private Rigidbody2D rigidbody;

    public SpriteRenderer body;
    public SpriteRenderer head;
    public SpriteRenderer hand;

    Vector2 stickDirection;

    /// <summary>
    /// The charge display sets entries 0 and 1, so at least two entries must exist.
    /// </summary>
    public List<GameObject> dashIMG = new List<GameObject>();

    private BoxCollider2D bc;

    TrailRenderer dashTrailRenderer;
    private AudioSource audioS;
    public AudioClip dashC;


    private void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        audioS = GetComponent<AudioSource>();

        bc = GetComponent<BoxCollider2D>();

        dashTrailRenderer = GetComponentInChildren<TrailRenderer>();
        dashTrailRenderer.enabled = false;
        dashTrailRenderer.endColor = new Color(dashTrailRenderer.endColor.r, dashTrailRenderer.endColor.g, dashTrailRenderer.endColor.b, 0);
    }

    private void Update()
    {
        dashCooldownTimer += Time.deltaTime;
        if (dashCooldownTimer >= dashCooldown)
        {
            dashCooldownTimer -= dashCooldown;
            dashes++;
            dashes = Mathf.Min(dashes, maxDashes);
            // The icons follow the count: two shows both, one shows the first, zero hides both.
            // With maxDashes at 1, the second icon is only hidden.
            if (dashes == 2) {
                dashIMG[0].SetActive(true);
                dashIMG[1].SetActive(true);
            }
            if (dashes == 1) {
                dashIMG[0].SetActive(true);
                dashIMG[1].SetActive(false);
            }
            if (dashes == 0) {
                dashIMG[0].SetActive(false);
                dashIMG[1].SetActive(false);
            }
        }

        if (Input.GetButtonDown("Dash"))
        {
            // The player cannot dash while PlayerHealth is blinking after a hit.
            if (dashes > 0 && !GetComponent<PlayerHealth>().IsFlashing())
            {
                dashDirection.x = Input.GetAxis("Horizontal");
                dashDirection.y = Input.GetAxis("Vertical");
                // The stick must be tilted past 0.2, and normalizing then gives the same dash
                // speed at any tilt.
                if (dashDirection.magnitude > 0.2f)
                {
                    audioS.PlayOneShot(dashC);
                    dashing = true;
                    dashDirection.Normalize();
                    lastDashTime = Time.time;
                    dashes--;
                    if (dashes == 2) {
                        dashIMG[0].SetActive(true);
                        dashIMG[1].SetActive(true);
                    }
                    if (dashes == 1) {
                        dashIMG[0].SetActive(true);
                        dashIMG[1].SetActive(false);
                    }
                    if (dashes == 0) {
                        dashIMG[0].SetActive(false);
                        dashIMG[1].SetActive(false);
                    }
                    // The dashing layer stays until FixedUpdate ends the dash. If a hit lands
                    // during a dash, the end of the dash restores regularLayer before the blink
                    // finishes.
                    gameObject.layer = LayerMask.NameToLayer(dashingLayer);
                    // The trail is moved onto the player and parented so it follows during the
                    // dash, and Clear removes points left over from the previous dash.
                    dashTrailRenderer.transform.position = transform.position;
                    dashTrailRenderer.transform.SetParent(transform);
                    dashTrailRenderer.Clear();
                    dashTrailRenderer.enabled = true;
                }
            }

        }
    }
    /// <summary>
    /// Sets the horizontal flip of all three sprites at once.
    /// </summary>
    public void SwapSprites(bool v)
    {
       
         
     
            hand.flipX = v;
            body.flipX = v;
            head.flipX = v;
         
    }

    private void FixedUpdate()
    {
        Vector2 position = transform.position;
        float x = 0;
        float y = 0;

        if (dashing)
        {
            // Stick input is ignored while dashing; the body travels about dashSpeed *
            // dashDuration units, which is 30 with the defaults.
            position += dashDirection * dashSpeed * Time.deltaTime;
            if (Time.time > lastDashTime + dashDuration)
            {
                dashing = false;
                gameObject.layer = LayerMask.NameToLayer(regularLayer);
                dashTrailRenderer.transform.SetParent(null);
            }
        }
        else
        {
            // Normal movement is stick deflection times movementSpeed units per second, applied
            // separately to each axis.
            position.x += Input.GetAxis("Horizontal") * movementSpeed * Time.deltaTime;
            position.y += Input.GetAxis("Vertical") * movementSpeed * Time.deltaTime;

             x = Input.GetAxis("RightHorizontal");

             y = Input.GetAxis("RightHorizontal");


            float angle = 0;
            if (x != 0 || y != 0)
            {
                angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
            }

            // Aiming left with the right stick flips the hand vertically and the body and head
            // horizontally; a value of zero or to the right undoes the flips.
            if (Input.GetAxis("RightHorizontal") < 0)
            {
                 hand.flipY = true;

                body.flipX= true;
                head.flipX = true;
            }
            if ( Input.GetAxis("RightHorizontal") >= 0)
            {
                
                hand.flipY= false;

                body.flipX = false;
                head.flipX = false;
            }
        }

        rigidbody.MovePosition(position);

       
        
    }
}
