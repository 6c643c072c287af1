using UnityEngine;

public class Retrofication : MonoBehaviour
{
    Material material; 

    [Range(0, 1)]
    public float cutoff;
    [Range(0, 1)]
    public float cutoffWidth;

    void Awake() {
        material = new Material(Shader.Find("Hidden/Retrofication"));
    }

    void Update()
    {
        if(Input.GetKey(KeyCode.I)) {
            cutoff += (1f * Time.deltaTime);
        }
        if(Input.GetKey(KeyCode.K)) {
            cutoff -= (1f * Time.deltaTime);
        }
        // The range extends half a width past each end so the band can leave the screen: a width
        // of 0.2 allows -0.1 to 1.1.
        cutoff = Mathf.Clamp(cutoff, 0 - (cutoffWidth/2), 1 + (cutoffWidth/2));
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if(material != null)
        {
            material.SetFloat("_Cutoff", cutoff);
            material.SetFloat("_CutoffWidth", cutoffWidth);

            Graphics.Blit(source, destination, material);
        } else 
        {
            Graphics.Blit(source, destination);
        }
    }
}
