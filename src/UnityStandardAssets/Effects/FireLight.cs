/*
 * Makes a light flicker and drift like fire by sampling Perlin noise over time, until Extinguish
 * turns it off for good.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class FireLight : MonoBehaviour
    {
        private float m_Rnd;
        private Light m_Light;
        private bool m_Burning = true;

        // Use this for initialization
        void Start () {
            // A random offset into the noise field means several fire lights sample different
            // noise and do not flicker in step.
            m_Rnd = UnityEngine.Random.value*100;
            m_Light = GetComponent<Light>();
        }


        void Update () {
            if (m_Burning) {
                // PerlinNoise returns roughly 0 to 1, so intensity swings between about 0 and 2.
                m_Light.intensity = 2.0f*Mathf.PerlinNoise(m_Rnd + Time.time, (m_Rnd + 1) + Time.time*1);

                float xpos = Mathf.PerlinNoise(m_Rnd + Time.time*2, (m_Rnd + 1) + Time.time*2) - 0.5f;
                float ypos = Mathf.PerlinNoise((m_Rnd + 2) + Time.time*2, (m_Rnd + 3) + Time.time*2) - 0.5f;
                float zpos = Mathf.PerlinNoise((m_Rnd + 4) + Time.time*2, (m_Rnd + 5) + Time.time*2) - 0.5f;
                // Each axis is noise minus 0.5, so the light wanders within about half a unit of a
                // point one unit above its parent.
                transform.localPosition = Vector3.up + new Vector3(xpos, ypos, zpos)*1f;
            }
        }

        /// <summary>
        /// Once m_Burning is cleared, Update stops moving the light, and no code path sets it
        /// again.
        /// </summary>
        public void Extinguish() {
            m_Burning = false;
            m_Light.enabled = false;
        }
    }
}
