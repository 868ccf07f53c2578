// Stand-in for Unity's UI (UnityEngine.UI) and TextMesh Pro (TMPro): the fields that UIController reads
// and sets. Nothing is drawn; the example prints them.
namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
    }
    public class Text : Graphic {
        public string text = "";
        public int fontSize = 14;
    }
    public class Image : Graphic {
        public Sprite sprite;
    }
    public class Button : Behaviour {
        public bool interactable = true;
    }
    public class InputField : Behaviour {
        public string text = "";
    }
}

namespace TMPro {
    public class TextMeshProUGUI : UnityEngine.UI.Graphic {
        public string text = "";
        public float fontSize = 36;
    }
}
