/*
 * Stand-in for Unity's UI graphics: an Image and a Text keep what the scripts set.
 */
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        [SerializeField] float m_FillAmount = 1;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp(value, 0, 1); }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
