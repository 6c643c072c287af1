/*
 * Steers an enemy toward the nearest player and lets it dash on a charge system. Update picks the
 * target, earns charges and, when a dash starts, locks its direction and attaches the trail.
 * FixedUpdate then moves the body at dashSpeed along that direction or at movementSpeed toward the
 * target, and ends the dash after dashDuration. The latest velocity is exposed to ExplodePixels.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveTowardsPlayer : MonoBehaviour
{
    [SerializeField]
    public float movementSpeed = 5;

    [SerializeField]
    private float dashSpeed = 15;
    [SerializeField]
    private float dashDuration = 2;
    [SerializeField]
    private float dashCooldown = 5;
    /// <summary>
    /// The charge count is clamped to this value. Left at 0, the count never rises, so with
    /// startDashingCount at 1 no dash ever starts.
    /// </summary>
    [SerializeField]
    private int maxDashes;
    [SerializeField]
    private int startDashingCount = 1;

    [SerializeField]
    private float damage = 10;
    [SerializeField]
    private Transform focusObject;
    private int dashes;
    private bool dashing;
    private bool shouldDash;
    private float lastDashTime;
    private float dashCooldownTimer;
    private Vector2 dashDirection;
    private Rigidbody2D rigidbody;

    public AudioClip dash;
    AudioSource audioS;

    private Vector2 velocity;

    private SpriteRenderer sr;

    public bool fast = false;

    TrailRenderer dashTrailRenderer;

    private Vector3 dashTrailInitialLocalPos;
    
    private List<GameObject> players = new List<GameObject>();

    private bool dashaudio = true;

    public Vector2 GetVelocity()
    {
        return velocity;
    }

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        audioS = GetComponent<AudioSource>();
        // Players are gathered only here, so players that appear later are never targeted.
        players.AddRange(GameObject.FindGameObjectsWithTag("Player"));

        dashTrailRenderer = GetComponentInChildren<TrailRenderer>();
        dashTrailRenderer.enabled = false;
        dashTrailRenderer.endColor = new Color(dashTrailRenderer.endColor.r, dashTrailRenderer.endColor.g, dashTrailRenderer.endColor.b, 0);
        dashTrailInitialLocalPos = transform.FindChild("DashTrail").GetComponent<Transform>().localPosition;
    }

    private void Update()
    {

         

        Transform closest = null;
        float closestDist = float.MaxValue;
        for (int i = 0; i < players.Count; ++i)
        {
            // A destroyed player is dropped and the frame ends early, so the target is chosen
            // again on the next frame.
            if (players[i] == null)
            {
                players.RemoveAt(i);
                return;
            }
            float dist = (players[i].transform.position - transform.position).magnitude;
            if (dist < closestDist)
            {
                closestDist = dist;
                closest = players[i].transform;
            }
        }
        if (!closest)
        {
            return;
        }
        focusObject = closest;
        

        if (!focusObject)
        {
            return;
        }
       
        dashCooldownTimer += Time.deltaTime;
        if (dashCooldownTimer >= dashCooldown)
        {
            // Subtracting keeps the leftover time, so charges arrive every dashCooldown seconds
            // regardless of frame length.
            dashCooldownTimer -= dashCooldown;
            dashes++;
            dashes = Mathf.Min(dashes, maxDashes);
            if (dashes >= startDashingCount)
            {
                shouldDash = true;
            }
        }

        // shouldDash stays set after a dash while charges remain, so stored charges are spent back
        // to back. With maxDashes 2 and startDashingCount 2, two cooldowns give two dashes in a
        // row.
        if (!dashing && shouldDash && dashes <= 0)
        {
            shouldDash = false;
        }

        if (shouldDash && !dashing)
        {
            dashing = true;
            dashaudio = true;

            dashTrailRenderer.transform.SetParent(transform);
            dashTrailRenderer.transform.localPosition = dashTrailInitialLocalPos;
            dashTrailRenderer.Clear();
            dashTrailRenderer.enabled = true;
            Vector2 position = transform.position;
            Vector2 focusPosition = focusObject.position;
            // The direction is fixed here and is not re-aimed while the dash lasts.
            dashDirection = (focusPosition - position).normalized;
            lastDashTime = Time.time;
            dashes--;
        }
    }

    private void FixedUpdate()
    {
       
        if (!focusObject)
        {
            return;
        }
        Vector2 position = transform.position;
        Vector2 focusPosition = focusObject.position;
        Vector2 direction = (focusPosition - position).normalized;

        if (dashing)
        {
            // dashaudio makes the sound play only on the first physics step of each dash.
            if (dashaudio) {
                dashaudio = false;
                audioS.PlayOneShot(dash);

            }
            velocity = dashDirection * dashSpeed;
            position += velocity * Time.deltaTime;
           
            if (Time.time > lastDashTime + dashDuration)
            {
                dashing = false;
                // Detaching the trail leaves its points in the world instead of carrying them with
                // the enemy.
                dashTrailRenderer.transform.SetParent(null);
            }
        }
        else
        {
            velocity = direction * movementSpeed;
            position += velocity * Time.deltaTime;

            // The sprite is mirrored when moving right and unflipped when moving left or straight
            // up or down.
            if (velocity.x > 0)
            {
                sr.flipX = true;
            }
            if (velocity.x <= 0)
            {
                sr.flipX = false;
            }
        }

        rigidbody.MovePosition(position);

         
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Contact damage also calls NoScore on this enemy's health.
            collision.gameObject.GetComponent<PlayerHealth>().DealDamage(damage);
            GetComponent<EnemyHealth>().NoScore();
        }
    }
}
