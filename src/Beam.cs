/*
 * Draws the beam as a ribbon mesh rebuilt every frame in the shape of the chosen waveform, then
 * fits a BoxCollider2D around it. The ribbon starts at this object's origin and runs along its
 * local x axis until it leaves beamCam's view. Each wave type emits baseline points plus one
 * offset vector per point; the outer row is baseline plus offset, and the two rows are stitched
 * into quads. Update lowers a phase so the pattern scrolls, reports the wave type to the UI,
 * rebuilds the mesh and recolours the child particles.
 */
using System.Collections.Generic;
using UnityEngine;

public class Beam : MonoBehaviour {

    public float         baseSpeed = 5;
    /// <summary>
    /// How much Update lowers time per second.
    /// </summary>
    public float         speed = 0.5f;
    /// <summary>
    /// Spacing unit of the pattern: sine and rainbow sample every tenth of it, sawtooth and square
    /// step by one, and triangle steps by a half.
    /// </summary>
    public float         wavelength = 1;
    public float         amplitude = 1;
    public WaveType      waveType;
    public Camera        beamCam;
    UIObjects            uObj;

    /// <summary>
    /// Scrolling phase that starts at 0 and is only ever lowered, so it stays zero or negative.
    /// </summary>
    private float        time;
    /// <summary>
    /// Only the sawtooth uses this, as the x part of its offset vectors.
    /// </summary>
    private const float  stepLength = 0.1f;
    public Material      beamMaterial;
    public Material      rainbowMaterial;

    void Start() {
        var mf = GetComponent<MeshFilter>();
        mf.mesh = new Mesh();
        uObj = UIObjects.globalInstance;
        beamMaterial = Resources.Load<Material>("Materials/Beam");
        rainbowMaterial = Resources.Load<Material>("Materials/Rainbow");
    }

    void UpdateWave() {
        var worldVert = new List<Vector3>();
        var worldNorm = new List<Vector3>();
        var cam = beamCam;
        // World-space rectangle seen by the orthographic camera; each point loop below runs until
        // a point leaves it.
        var rect = new Rect {
            yMin = cam.transform.position.y - cam.orthographicSize,
            yMax = cam.transform.position.y + cam.orthographicSize,
            xMin = cam.transform.position.x - cam.orthographicSize*cam.aspect,
            xMax = cam.transform.position.x + cam.orthographicSize*cam.aspect
        };
        // C# % keeps the dividend's sign, so offset lies in (−wavelength, 0]. With wavelength 1
        // and time −2.3, it starts at −0.3.
        float offset = time % wavelength;
        switch (waveType) {
            case WaveType.Sine: {
                    worldVert.Add(new Vector2(0, 0));
                    worldNorm.Add(new Vector2(0, 0));
                    do {
                        // edgeWeight ramps from 0 at the origin to 1 at four wavelengths, fading
                        // the wave in; negative offsets clamp to 0, so those points lie flat.
                        float edgeWeight = Mathf.Max(0, Mathf.Min(1, offset / (wavelength * 4)));
                        worldVert.Add(new Vector2(offset,
                            0.5f * Mathf.Sin((time - offset) / wavelength * Mathf.PI) * amplitude * edgeWeight));
                        worldNorm.Add(new Vector2(0, 0.2f) * amplitude * edgeWeight);
                        offset += (wavelength) / 10;
                    } while (rect.Contains(transform.TransformPoint(worldVert[worldVert.Count - 1])));
                    break;
                }
            case WaveType.Sawtooth: {
                // Each step puts a top point and a bottom point at the same x, one wavelength
                // apart, so the ribbon climbs diagonally and then drops vertically.
                worldVert.Add(new Vector2(0, 0));
                worldNorm.Add(new Vector2(0, 0));
                do {
                    float edgeWeight = Mathf.Max(0, Mathf.Min(1, offset / (wavelength * 3)));
                    worldVert.Add(new Vector2(offset, 0.5f * amplitude * edgeWeight));
                    worldVert.Add(new Vector2(offset, -0.5f * amplitude * edgeWeight));
                    worldNorm.Add(new Vector2(stepLength * wavelength, 0.3f * amplitude * edgeWeight));
                    worldNorm.Add(new Vector2(stepLength * wavelength, 0.3f * amplitude * edgeWeight));
                    offset += wavelength;
                } while (rect.Contains(transform.TransformPoint(worldVert[worldVert.Count - 1])));
                break;
            }
            case WaveType.Square: {
                    // The square wave starts two to four wavelengths before the origin; Max(0,
                    // offset) stacks those early points at x = 0 with zero height.
                    offset = time % (wavelength * 2) - wavelength*2;
                float v = 0.5f;
                do {
                    float edgeWeight = Mathf.Max(0, Mathf.Min(1, Mathf.Max(0, offset) / (wavelength * 3)));
                    // Height uses v without amplitude; amplitude only scales the y of the offset
                    // row.
                    worldVert.Add(new Vector2(Mathf.Max(0, offset), v * edgeWeight));
                    worldVert.Add(new Vector2(Mathf.Max(0, offset), -v * edgeWeight));
                    worldNorm.Add(new Vector2(0.3f*v, 0.15f * amplitude * edgeWeight));
                    worldNorm.Add(new Vector2(0.3f*v, 0.15f * amplitude * edgeWeight));
                    offset += wavelength;
                    // Flipping v makes each step's first point repeat the previous step's last
                    // height, which gives flat runs joined by vertical jumps.
                    v = -v;
                }  while (rect.Contains(transform.TransformPoint(worldVert[worldVert.Count - 1])));
                break;
            }
            case WaveType.Triangle: {
                    // The triangle wave starts one wavelength earlier and alternates ±0.5
                    // amplitude every half wavelength, forming a zigzag.
                    offset -= wavelength;
                float v = 0.5f;                
                do {
                    float edgeWeight = Mathf.Max(0, Mathf.Min(1, Mathf.Max(0, offset) / (wavelength * 3)));
                    worldVert.Add(new Vector2(Mathf.Max(0, offset), v * amplitude * edgeWeight));
                    worldNorm.Add(new Vector2(0, 0.2f) * amplitude * edgeWeight);
                    v = -v;
                    offset += wavelength/2f;
                } while (rect.Contains(transform.TransformPoint(worldVert[worldVert.Count - 1])));
                break;
            }            
            case WaveType.Rainbow: {
                worldVert.Add(new Vector2(0, 0));
                worldNorm.Add(new Vector2(0, 0));
                do {
                    float edgeWeight = Mathf.Max(0, Mathf.Min(1, offset / (wavelength*4)));
                    // A faint sine, ±0.1 high with period 2π wavelengths, sinks to y = −1 as
                    // edgeWeight reaches 1. With the (0, 2) offset the band spans about −1 to +1,
                    // and amplitude is ignored.
                    worldVert.Add(new Vector2(offset, 0.5f*Mathf.Sin((time - offset)/wavelength)*0.2f*edgeWeight - 1*edgeWeight));
                    worldNorm.Add(new Vector2(0, 2)*edgeWeight);
                    offset += (wavelength)/10;                    
                } while (rect.Contains(transform.TransformPoint(worldVert[worldVert.Count-1])));   
                break;
                }
        }

        // Vertex i + verts is baseline point i plus its offset; every case adds one offset per
        // point, so both rows stay the same length.
        int verts = worldVert.Count;
        for (int i = 0; i < verts; i++)
            worldVert.Add(worldVert[i] + worldNorm[i]);

        // Each pair of neighbouring columns forms one quad of two triangles, six indices: with
        // verts 3 there are 2 quads and 12 indices.
        var triangles = new int[(verts-1)*6];
        for (int i = 0; i < verts-1; i++) {
            triangles[i*6+5] = i;
            triangles[i*6+4] = i + 1;
            triangles[i*6+3] = i + verts;
            triangles[i*6+2] = i + verts;
            triangles[i*6+1] = i + 1;
            triangles[i*6+0] = i + 1 + verts;
        }

        // U is the column index and V is 0 on the baseline and 1 on the outer row.
        var uv = new Vector2[worldVert.Count];
        for (int i = 0; i < verts; i++) {
            uv[i] = new Vector2(i, 0);
            uv[i+verts] = new Vector2(i, 1);
        }

        MeshFilter mf = GetComponent<MeshFilter>();
        Mesh mesh = mf.mesh;
        // Clearing first stops the old index buffer from pointing past a shorter new vertex list.
        mesh.Clear();
        mesh.SetVertices(worldVert);
        mesh.SetUVs(0, new List<Vector2>(uv));
        mesh.SetIndices(triangles, MeshTopology.Triangles, 0);
        // Passing false keeps the mesh readable on the CPU, so the next frame can clear and refill
        // it.
        mesh.UploadMeshData(false);
        mesh.RecalculateBounds();

        // The box spans from the first baseline x to the last outer-row x and covers both rows'
        // full y range. For x 0 to 12 and y −0.6 to 0.7, size is (12, 1.3) and offset is (6,
        // 0.05).
        var minimumX = worldVert[0].x;
        var maximumX = worldVert[worldVert.Count - 1].x;
        var maximumY = float.MinValue;
        var minimumY = float.MaxValue;
        
        for (int i = 0; i < worldVert.Count; i++) {
            maximumY = Mathf.Max(maximumY, worldVert[i].y);
            minimumY = Mathf.Min(minimumY, worldVert[i].y);                
        }

        BoxCollider2D bc = GetComponent<BoxCollider2D>();
        bc.size = new Vector2(maximumX - minimumX, maximumY - minimumY);
        bc.offset = new Vector2((minimumX + maximumX) / 2, (minimumY + maximumY) / 2);
    }

    void Update() {
        time -= speed*Time.deltaTime;
        if (uObj != null) {
            // Reports the wave type as its integer value every frame, skipped when there is no
            // UIObjects global instance.
            uObj.SwapWaveImage((int)waveType);
        }
        UpdateWave();
        var myPar = GetComponentInChildren<ParticleSystem>();
        if (myPar != null) {
            // Particles stay white while the beam is the rainbow one; otherwise they take the
            // colour of the renderer's copy of beamMaterial.
            Color c = Color.white;
            if (waveType != WaveType.Rainbow)
                c = GetComponent<MeshRenderer>().material.color;
            // this will get all particles currently in the system
            ParticleSystem.Particle[] m_Particles = new ParticleSystem.Particle[myPar.main.maxParticles];
            // obtain all particles, and for each one, change the its color
            int numParticlesAlive = myPar.GetParticles(m_Particles);
            for (int i = 0; i < numParticlesAlive; i++) {
                m_Particles[i].color = c;
            }
            // set all changed particles
            myPar.SetParticles(m_Particles, numParticlesAlive);
          }
    }
}
