// Sustituto del motor Unity: la interfaz (UnityEngine.UI), el sistema de eventos y la carga de escenas.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;

        // En una línea: las filas de un ranking quedan separadas por " | ".
        internal override string Pantalla()
        {
            return text?.TrimEnd('\n').Replace("\n", " | ");
        }
    }

    public class Image : Component
    {
        public Sprite sprite;

        internal override string Pantalla()
        {
            return sprite?.name;
        }
    }

    public class Button : Component
    {
        public bool interactable = true;

        internal override string Pantalla()
        {
            return interactable ? "interactable" : "not interactable";
        }
    }

    public class InputField : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    // No hay interfaz bajo ningún toque.
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // La escena se carga al final del fotograma.
        public static void LoadScene(string sceneName)
        {
            Motor.escenaPendiente = sceneName;
        }
    }
}
