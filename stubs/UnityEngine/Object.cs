// Sustituto del motor Unity (UnityEngine): no es el motor. Solo tiene lo que los scripts del juego
// llaman y lo que el arranque (player/) necesita para montar las escenas y correr los fotogramas.
// Objetos, componentes y transformaciones.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destruido;

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, null);
        }

        // La copia lleva sus hijos y componentes, y lo que en ella apuntaba al original apunta a la copia.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var mapa = new Dictionary<Object, Object>();
            GameObject copia = Motor.Copiar(original, parent, mapa);
            copia.name = original.name + "(Clone)";
            foreach (Component componente in mapa.Values.OfType<Component>())
            {
                Motor.Reenlazar(componente, mapa);
            }
            Motor.Despertar(copia);
            return copia;
        }

        public static void Destroy(Object obj)
        {
            Motor.Destruir(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).conservar = true;
        }

        // Como en Unity, un objeto destruido es igual a null.
        public static bool operator ==(Object a, Object b)
        {
            bool nuloA = (object)a == null || a.destruido;
            bool nuloB = (object)b == null || b.destruido;
            return nuloA || nuloB ? nuloA && nuloB : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object Clonar()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> componentes = new List<Component>();
        internal bool activo = true, mostrado = true, conservar;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Motor.objetos.Add(this);
        }

        public bool activeSelf
        {
            get { return activo; }
        }

        public bool activeInHierarchy
        {
            get { return activo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activo = value;
            Motor.Despertar(this);
        }

        public T GetComponent<T>() where T : Component
        {
            return componentes.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return componentes.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var componente = new T { gameObject = this };
            componentes.Add(componente);
            return componente;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        // Lo que se vio en pantalla la última vez, para escribir solo los cambios.
        internal string visto;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        // Lo que el componente muestra en pantalla, o null si no muestra nada.
        internal virtual string Pantalla()
        {
            return null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool despierto, iniciado;

        public void StartCoroutine(IEnumerator routine)
        {
            Motor.Corrutina(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            Motor.Corrutina(this, (IEnumerator)Motor.Llamar(this, methodName));
        }
    }

    // Sin giro ni escala: la posición de un hijo es la de su padre más la suya local.
    public class Transform : Component
    {
        public Vector3 localPosition;
        internal List<Transform> hijos = new List<Transform>();
        private Transform padre;

        public Transform parent
        {
            get { return padre; }
            set
            {
                Vector3 posicion = position;
                padre?.hijos.Remove(this);
                padre = value;
                padre?.hijos.Add(this);
                position = posicion;
            }
        }

        public Vector3 position
        {
            get { return padre == null ? localPosition : padre.position + localPosition; }
            set { localPosition = padre == null ? value : value - padre.position; }
        }
    }
}
