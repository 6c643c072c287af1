/*
 * Drives the player's beam from the right stick each frame. It reads the aim, decides whether the
 * player is firing, shows or hides the laser, plays the wave sound, rotates the beam and hand, and
 * asks the hitbox to deal damage on a cooldown. Colour buttons pick a laser colour, and SetColor
 * maps each colour to a wave type and material on the Beam. Powerups use SetColor,
 * SetDamageCooldown and the getters to change these settings. While the colour is Rainbow the
 * buttons are ignored.
 */
using UnityEngine;

public class PlayerWeapon : MonoBehaviour
{
    [SerializeField] float baseDamage = 5.0f;
    [SerializeField] float baseDamageCooldown = 0.1f;
    [SerializeField] float damageCooldown = 0.1f;
    [SerializeField] Common.LaserColor laserColor = Common.LaserColor.Rainbow;
    [SerializeField] WaveType waveType = WaveType.Rainbow;
    /// <summary>
    /// Indexed by casting WaveType to int, so the array needs a slot for each wave type loaded in
    /// Start.
    /// </summary>
    public AudioClip[] waveSounds = new AudioClip[5];

    [SerializeField] Transform beamRotator = null;
    [SerializeField] Transform laser = null;
    [SerializeField] PlayerWeaponHitbox hitbox = null;
    [SerializeField] float colorWeaknessModifier = 1.25f;
    bool firing = false;
    float damageTimer;
    Vector2 stickDirection;
    PlayerMovement pm;
    private AudioSource audioS;
    public Transform handTransform;
    PlayerHealth health;
    /// <summary>
    /// Previous-frame values used to detect when firing starts or the wave type changes, so the
    /// sound is restarted only at those moments.
    /// </summary>
    bool firingOld;
    WaveType waveTypeOld;

    void Start()
    {
        pm = FindObjectOfType<PlayerMovement>();
        audioS = GetComponent<AudioSource>();
        health = GetComponent<PlayerHealth>();

        waveSounds[(int)WaveType.Sine] = Resources.Load<AudioClip>("SFX/Sine");
        waveSounds[(int)WaveType.Sawtooth] = Resources.Load<AudioClip>("SFX/Saw");
        waveSounds[(int)WaveType.Square] = Resources.Load<AudioClip>("SFX/Square");
        waveSounds[(int)WaveType.Triangle] = Resources.Load<AudioClip>("SFX/Triangle");
        waveSounds[(int)WaveType.Rainbow] = Resources.Load<AudioClip>("SFX/Rainbow");
    }

    void Update()
    {

        CheckColorButtons();

        //Update stick inputs
        stickDirection.x = Input.GetAxis("RightHorizontal");
        stickDirection.y = Input.GetAxis("RightVertical");

        //Check if player is firing
        firingOld = firing;
        // A 0.2 dead zone keeps small stick drift from firing; firing is also suppressed while
        // health reports flashing.
        firing = stickDirection.magnitude > 0.2f;
        firing &= !health.IsFlashing();

        laser.GetComponent<MeshRenderer>().enabled = firing;
        laser.GetChild(0).gameObject.SetActive(firing);

        if (firing)
        {
            stickDirection.Normalize();

            //AUDIO
            if (firing != firingOld || waveType != waveTypeOld)
            {
                waveTypeOld = waveType;
                audioS.Stop();
                audioS.clip = waveSounds[(int)waveType];
                audioS.Play();

                Debug.Log(waveType.ToString());
                Debug.Log(audioS.clip.name);
            }

            audioS.volume = 1;

            //Rotate the laser
            float angle = Vector2.Angle(Vector2.up, stickDirection);

            // Negative rotation if pointing to the right of the player
            if (stickDirection.x > 0)
            {
                // Vector2.Angle is unsigned (0 to 180), so the side sets the sign: stick (1,0)
                // gives 90, negated to -90, which turns the beam clockwise to point right.
                angle = -angle;
            }

            beamRotator.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            // The hand is offset +90 degrees from the beam while firing and -90 when idle.
            handTransform.localRotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);

            //Deal damage
            if (damageTimer <= 0)
            {
                // Damage fires once the timer runs out, then the timer is rearmed. The hitbox
                // scales the amount by how long each target has been in the beam.
                hitbox.DealDamage(baseDamage, laserColor, colorWeaknessModifier);
                damageTimer = damageCooldown;
            }
            else
            {
                // The timer counts down only while firing, so it pauses with the stick released
                // and keeps any remaining cooldown.
                damageTimer -= Time.deltaTime;
            }

        }

        if (!firing)
        {
            float angle = Vector2.Angle(Vector2.up, stickDirection);
            audioS.Stop();

            handTransform.localRotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
        }
    }

    /// <summary>
    /// Buttons are checked in the order yellow, red, green, blue, so if several are held in one
    /// frame the last one checked wins. Each sets one UI ring animator to its enabled state and the
    /// other three to idle: index 0 top/yellow, 1 right/red, 2 bottom/green, 3 left/blue.
    /// </summary>
    private void CheckColorButtons()
    {
        // Lock the rainbow laser
        if (laserColor == Common.LaserColor.Rainbow)
        {
            // Rainbow is left through SetColor, as the rainbow powerup does when its time is up.
            return;
        }

        if (Input.GetButton("YellowLaser"))
        {
            SetColor(Common.LaserColor.Yellow);

            //animation for the UI itself
            if (UIObjects.globalInstance != null)
            {
                UIObjects.globalInstance.anims[3].Play("idleLeft", -1, 0f);
                UIObjects.globalInstance.anims[2].Play("idleBot", -1, 0f);
                UIObjects.globalInstance.anims[1].Play("rightIDle", -1, 0f);
                UIObjects.globalInstance.anims[0].Play("topEnabled", -1, 0f);
            }
        }
        
        if (Input.GetButton("RedLaser"))
        {
            //animation for the UI itself
            if (UIObjects.globalInstance != null)
            {
                UIObjects.globalInstance.anims[3].Play("idleLeft", -1, 0f);
                UIObjects.globalInstance.anims[2].Play("idleBot", -1, 0f);
                UIObjects.globalInstance.anims[0].Play("idleTop", -1, 0f);
                UIObjects.globalInstance.anims[1].Play("rightEnabled", -1, 0f);
            }
            SetColor(Common.LaserColor.Red);
        }

        if (Input.GetButton("GreenLaser"))
        {
            //animation for the UI itself
            if (UIObjects.globalInstance != null)
            {
                UIObjects.globalInstance.anims[3].Play("idleLeft", -1, 0f);
                UIObjects.globalInstance.anims[1].Play("rightIDle", -1, 0f);
                UIObjects.globalInstance.anims[0].Play("idleTop", -1, 0f);
                UIObjects.globalInstance.anims[2].Play("botEnabled", -1, 0f);
            }
            
            SetColor(Common.LaserColor.Green);
        }

        if (Input.GetButton("BlueLaser"))
        {
            //animation for the UI itself
            if (UIObjects.globalInstance != null)
            {
                UIObjects.globalInstance.anims[2].Play("idleBot", -1, 0f);
                UIObjects.globalInstance.anims[1].Play("rightIDle", -1, 0f);
                UIObjects.globalInstance.anims[0].Play("idleTop", -1, 0f);
                UIObjects.globalInstance.anims[3].Play("leftEnabled", -1, 0f);
            }
            
            SetColor(Common.LaserColor.Blue);
        }
    }

    /// <summary>
    /// Three cases. Entering Rainbow swaps in the rainbow material. Leaving Rainbow restores the
    /// beam material, then tints it. Switching between normal colours only changes the wave type
    /// and tint. Yellow maps to Sine, red to Sawtooth, green to Triangle and blue to Square.
    /// </summary>
    public void SetColor(Common.LaserColor color)
    {
        Beam beam = laser.GetComponent<Beam>();

        // Set to unlocked rainbow laser
        if (color == Common.LaserColor.Rainbow && laserColor != Common.LaserColor.Rainbow)
        {
            beam.GetComponent<MeshRenderer>().material = beam.rainbowMaterial;
            beam.waveType = WaveType.Rainbow;
            laserColor = color;
        }

        // Set from rainbow to normal colored laser
        else if (color != Common.LaserColor.Rainbow && laserColor == Common.LaserColor.Rainbow)
        {
            beam.GetComponent<MeshRenderer>().material = beam.beamMaterial;
            switch (color)
            {
                case Common.LaserColor.Yellow:
                    beam.waveType = WaveType.Sine;
                    break;
                case Common.LaserColor.Red:
                    beam.waveType = WaveType.Sawtooth;
                    break;
                case Common.LaserColor.Green:
                    beam.waveType = WaveType.Triangle;
                    break;
                case Common.LaserColor.Blue:
                    beam.waveType = WaveType.Square;
                    break;
            }
            laserColor = color;
            // The tint is read from Common.colors by the colour's enum value, so that array must
            // follow the enum order.
            beam.GetComponent<MeshRenderer>().material.color = Common.colors[(int)laserColor];
        }

        // Set laser between normal colors
        else
        {
            // Also reached when Rainbow is requested while already Rainbow; no case matches then,
            // so the wave type is kept.
            switch (color)
            {
                case Common.LaserColor.Yellow:
                    beam.waveType = WaveType.Sine;
                    break;
                case Common.LaserColor.Red:
                    beam.waveType = WaveType.Sawtooth;
                    break;
                case Common.LaserColor.Green:
                    beam.waveType = WaveType.Triangle;
                    break;
                case Common.LaserColor.Blue:
                    beam.waveType = WaveType.Square;
                    break;
            }
            laserColor = color;
            beam.GetComponent<MeshRenderer>().material.color = Common.colors[(int)laserColor];
        }

        // Copying the beam's wave type back lets Update notice the change and switch the sound
        // clip on the next firing frame.
        waveType = beam.waveType;
    }

    public void SetWaveType(WaveType type)
    {
        waveType = type;
        laser.GetComponent<Beam>().waveType = type;
        laser.GetComponent<Beam>().beamMaterial.color = Common.colors[(int)laserColor];
    }

    public Common.LaserColor GetColor()
    {
        return laserColor;
    }

    public PlayerWeaponHitbox GetHitBox()
    {
        return hitbox;
    }

    public bool IsFiring()
    {
        return firing;
    }

    public Beam GetBeam()
    {
        return laser.GetComponent<Beam>();
    }

    public float GetDamageCooldown()
    {
        return damageCooldown;
    }

    /// <summary>
    /// Used by speed powerups; the new value takes effect when the timer is next rearmed after a
    /// damage tick.
    /// </summary>
    public void SetDamageCooldown(float cooldown)
    {
        damageCooldown = cooldown;
    }

    public float GetBaseDamageCooldown()
    {
        return baseDamageCooldown;
    }
}
