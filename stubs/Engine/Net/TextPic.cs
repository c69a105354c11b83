// Stand-in for UI Extensions' TextPic: a Text with a link-click event, no inline pictures.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();
    }
}
