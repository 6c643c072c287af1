/*
 * Swaps a mask texture on the sprite's material every frame. It picks one of six run-cycle frames
 * loaded from Resources, chosen by how far the animator's current state has played.
 */
using UnityEngine;
public class MaskSubmit : MonoBehaviour {
    [SerializeField] string name;

	Animator animator;
    SpriteRenderer renderer;

	void Start () {
        animator = GetComponent<Animator>();
        renderer = GetComponent<SpriteRenderer>();    
    }

	void Update () {
        float normTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // normalizedTime keeps growing as the animation loops, so the modulo wraps it: 1.4 gives
        // 8, and 8 % 6 picks frame 2.
        int idx = ((int)(normTime * 6)) % 6;
        string resStr = "Textures/animation_" + name + "_run_" + idx;
        Texture2D ourMask = Resources.Load<Texture2D>(resStr);
        renderer.material.SetTexture("_Mask", ourMask);
	}
}
