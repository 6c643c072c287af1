/*
 * Breaks a sprite into a burst with one particle per opaque texel, using a particle system prefab
 * loaded from Resources. Emit allocates particles for the whole sprite rectangle, fills in only
 * those for non-transparent texels, and then keeps just the filled count. Each particle starts at
 * its texel's world position, at texel size, and drifts with the owner's velocity (when it has
 * MoveTowardsPlayer) plus a random spread.
 */
using UnityEngine;

public class ExplodePixels : MonoBehaviour
{
    public void Emit(float lifetime)
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        GameObject particleEffect = Resources.Load<GameObject>("Prefabs/DisintegrationEffect");
        // If the prefab cannot be loaded, nothing is emitted and the call returns quietly.
        if (particleEffect == null)
        {
            return;
        }

        Texture2D texture = sr.sprite.texture;
        Rect rectangle = sr.sprite.textureRect;
        Bounds bounds = sr.bounds;

        int beginX = (int)rectangle.x;
        int endX = (int)rectangle.xMax;
        int beginY = (int)rectangle.y;
        int endY = (int)rectangle.yMax;
        // This is the world size of one texel, the object's x scale divided by the pixels per
        // unit, and it is used as both particle spacing and particle size.
        float scale = transform.lossyScale.x / sr.sprite.pixelsPerUnit;

        GameObject particles = Instantiate(particleEffect, Vector3.zero, Quaternion.identity);
        ParticleSystem ps = particles.GetComponent<ParticleSystem>();
        // A 32 by 32 rectangle emits 1024 particles even if half its texels are transparent; the
        // unused ones are dropped later.
        int particleCount = (endX - beginX) * (endY - beginY);
        ps.Emit(particleCount);
        ParticleSystem.Particle[] ParticleArray = new ParticleSystem.Particle[particleCount];
        ps.GetParticles(ParticleArray);

        // This is the bottom-left corner of the sprite's bounds in 2D, and each texel's position
        // is measured from it.
        Vector2 texturePosition = transform.position - bounds.extents;

        // Populate the Particle array
        int k = 0;
        for (int y = beginY; y < endY; y++)
        {
            for (int x = beginX; x < endX; x++)
            {
                if (texture.GetPixel(x, y).a != 0)
                {
                    ParticleArray[k].position = new Vector3(texturePosition.x + (x - beginX) * scale, texturePosition.y + (y - beginY) * scale);
                    ParticleArray[k].startColor = Color.white;

                    if (GetComponent<MoveTowardsPlayer>())
                    {
                        ParticleArray[k].velocity = GetComponent<MoveTowardsPlayer>().GetVelocity();
                        // Owner velocities longer than 0.5 are rescaled to length 0.5; slower ones
                        // pass through unchanged.
                        if (ParticleArray[k].velocity.magnitude > 0.5f)
                        {
                            ParticleArray[k].velocity = ParticleArray[k].velocity.normalized;
                            ParticleArray[k].velocity *= 0.5f;
                        }
                    }
                    else
                    {
                        // Without MoveTowardsPlayer, every particle is shifted 2 units right and 2
                        // units up and starts with no base velocity.
                        ParticleArray[k].position += Vector3.right * 2;
                        ParticleArray[k].position += Vector3.up * 2;
                        ParticleArray[k].velocity = Vector3.zero;
                    }
                    Vector2 rand = Random.insideUnitCircle * 2;
                    ParticleArray[k].velocity += new Vector3(rand.x, rand.y);
                    ParticleArray[k].startSize = scale;
                    // Each particle lives between lifetime and 1.1 times lifetime, for example 5
                    // to 5.5 seconds.
                    ParticleArray[k].startLifetime = lifetime + Random.Range(0, lifetime / 10);
                    ++k;
                }
            }
        }
        // Copy the Particle array back into the particle system.
        ps.SetParticles(ParticleArray, k);
    }
}
