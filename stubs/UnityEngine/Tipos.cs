// Sustituto del motor Unity: vectores, tiempo, entrada, física, imágenes, sonido, registro,
// peticiones web y el dispositivo Android.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    // Time.time crece timeScale / 60 en cada fotograma.
    public static class Time
    {
        public static float time;
        public static float timeScale = 1;
    }

    public static class Random
    {
        private static System.Random azar = new System.Random();

        public static int Range(int min, int max)
        {
            return azar.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            // Errors go to the same standard output as plain messages; Unity marks them as errors
            // in its log.
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        // La configuración PERSISTENT_DATA_PATH, o una carpeta en los datos locales del usuario.
        public static string persistentDataPath
        {
            get
            {
                string ruta = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(ruta))
                {
                    ruta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "juego");
                }
                Directory.CreateDirectory(ruta);
                return ruta;
            }
        }
    }

    // La entrada la pone el arranque: un toque que empieza en un fotograma, o la tecla Atrás.
    public static class Input
    {
        public static Vector3 mousePosition;

        public static int touchCount
        {
            get { return Motor.tocar ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            // The index is ignored and the phase is always Began; Unity returns the touch at that
            // index with its current phase.
            return new Touch { phase = TouchPhase.Began };
        }

        public static bool GetKey(KeyCode key)
        {
            // Only Escape can read as pressed, and only from the start-up flag; Unity reports any
            // key that is held down.
            return key == KeyCode.Escape && Motor.atras;
        }
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began
    }

    public enum KeyCode
    {
        Escape
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    // Una imagen en blanco con su nombre.
    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
        // Un PNG de 1x1 en blanco.
        public byte[] EncodeToPNG()
        {
            // The bytes are the same whatever the texture holds; Unity encodes the texture's own
            // pixels.
            return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        internal override string Pantalla()
        {
            return sprite?.name;
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            if (AudioListener.volume > 0)
            {
                Console.WriteLine(gameObject.name + " sound");
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        internal float velocidad;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size, offset;
    }

    public class Collision2D
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    // El dispositivo Android no está: se escribe la llamada que recibiría.
    public class AndroidJavaObject
    {
        protected string nombre;

        public AndroidJavaObject(string className)
        {
            nombre = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)Activator.CreateInstance(typeof(T), nombre + "." + fieldName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            // Nothing reaches Java: the call is only printed and default(T) is returned, whereas
            // Unity calls the Java method and returns its result.
            Console.WriteLine(nombre + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    // Un POST de verdad. Con la configuración WEBSERVICE_URL se envía a esa dirección en lugar del
    // esquema y el servidor de la URL, con la misma ruta.
    public class WWW
    {
        private static readonly HttpClient cliente = new HttpClient();
        private readonly Task peticion;
        private string texto = "", fallo = "";

        public WWW(string url, byte[] postData)
        {
            string servidor = Environment.GetEnvironmentVariable("WEBSERVICE_URL");
            if (!string.IsNullOrEmpty(servidor))
            {
                url = servidor.TrimEnd('/') + new Uri(url).PathAndQuery;
            }
            var contenido = new ByteArrayContent(postData);
            contenido.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            peticion = Enviar(url, contenido);
        }

        public bool isDone
        {
            get { return peticion.IsCompleted; }
        }

        public string text
        {
            get { return texto; }
        }

        public string error
        {
            get { return fallo; }
        }

        private async Task Enviar(string url, HttpContent contenido)
        {
            try
            {
                HttpResponseMessage respuesta = await cliente.PostAsync(url, contenido);
                texto = await respuesta.Content.ReadAsStringAsync();
                if (!respuesta.IsSuccessStatusCode)
                {
                    fallo = (int)respuesta.StatusCode + " " + respuesta.ReasonPhrase;
                }
            }
            catch (HttpRequestException e)
            {
                fallo = e.Message;
            }
        }
    }
}
