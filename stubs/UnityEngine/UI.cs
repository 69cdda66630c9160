// Stand-in for UnityEngine's UI scripts (UnityEngine.EventSystems.UIBehaviour and UnityEngine.UI):
// Graphic, MaskableGraphic, Text, Image, Selectable and Button, holding state only.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        Color graphicColor = Color.white;
        public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string content = "";
        public virtual string text { get { return content; } set { content = value; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable { }
}
