// Sustituto del motor Unity: el bucle de fotogramas. Llama por su nombre a Awake, Start, Update y
// a los avisos de la física, avanza las corrutinas, carga las escenas que registra el arranque y
// escribe en la consola, que hace de pantalla, lo que cambia en cada fotograma.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Motor
    {
        public static List<GameObject> objetos = new List<GameObject>();
        public static Dictionary<string, Action> escenas = new Dictionary<string, Action>();
        public static string escenaActual;
        internal static string escenaPendiente;
        // La entrada de un fotograma, que pone el arranque.
        public static bool tocar, atras;
        private static List<KeyValuePair<MonoBehaviour, IEnumerator>> corrutinas = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static HashSet<(Collider2D, Collider2D)> contactos = new HashSet<(Collider2D, Collider2D)>();

        public static void Fotograma()
        {
            // Time.time grows by a fixed timeScale/60 each frame, whatever real time passes,
            // unlike Unity, where it follows the measured frame time.
            Time.time += Time.timeScale / 60f;
            ParaCada(m =>
            {
                if (!m.iniciado)
                {
                    m.iniciado = true;
                    Llamar(m, "Start");
                }
            });
            if (Time.timeScale > 0)
            {
                Fisica(Time.timeScale / 60f);
            }
            ParaCada(m => Llamar(m, "Update"));
            foreach (var corrutina in corrutinas.ToArray())
            {
                // Only an unfinished WWW holds a coroutine back; any other yielded value resumes
                // it on the next frame, unlike Unity, where a wait such as WaitForSeconds lasts
                // its full time.
                if (corrutina.Key.destruido || !(corrutina.Value.Current is WWW www && !www.isDone))
                {
                    Avanzar(corrutina);
                }
            }
            if (escenaPendiente != null)
            {
                Cargar();
            }
            foreach (GameObject objeto in objetos)
            {
                if (objeto.mostrado != objeto.activo)
                {
                    objeto.mostrado = objeto.activo;
                    Console.WriteLine(objeto.name + (objeto.activo ? " shown" : " hidden"));
                }
                foreach (Component componente in objeto.componentes)
                {
                    string valor = componente.Pantalla();
                    if (valor != componente.visto)
                    {
                        componente.visto = valor;
                        Console.WriteLine(objeto.name + ": " + valor);
                    }
                }
            }
            tocar = atras = false;
        }

        public static GameObject Buscar(string nombre)
        {
            return objetos.FirstOrDefault(o => o.name == nombre);
        }

        // Un prefab no toma parte en los fotogramas: solo se copia con Instantiate.
        public static GameObject Prefab(GameObject objeto)
        {
            objetos.Remove(objeto);
            Fijar(objeto);
            foreach (Transform hijo in objeto.transform.hijos)
            {
                Prefab(hijo.gameObject);
            }
            return objeto;
        }

        // Llama a un método por su nombre, privado también; un fallo se escribe y el juego sigue, como en Unity.
        public static object Llamar(object objeto, string metodo, params object[] argumentos)
        {
            try
            {
                MethodInfo info = objeto.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                return info?.Invoke(objeto, argumentos);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                return null;
            }
        }

        internal static void Corrutina(MonoBehaviour dueño, IEnumerator rutina)
        {
            var corrutina = new KeyValuePair<MonoBehaviour, IEnumerator>(dueño, rutina);
            corrutinas.Add(corrutina);
            Avanzar(corrutina);
        }

        private static void Avanzar(KeyValuePair<MonoBehaviour, IEnumerator> corrutina)
        {
            bool sigue = false;
            try
            {
                sigue = !corrutina.Key.destruido && corrutina.Value.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            if (!sigue)
            {
                corrutinas.Remove(corrutina);
            }
        }

        private static void ParaCada(Action<MonoBehaviour> accion)
        {
            foreach (GameObject objeto in objetos.ToArray())
            {
                foreach (MonoBehaviour m in objeto.GetComponents<MonoBehaviour>())
                {
                    if (!m.destruido && m.enabled && objeto.activeInHierarchy)
                    {
                        accion(m);
                    }
                }
            }
        }

        internal static void Despertar(GameObject objeto)
        {
            if (!objeto.activeInHierarchy || objeto.destruido)
            {
                return;
            }
            foreach (MonoBehaviour m in objeto.GetComponents<MonoBehaviour>())
            {
                if (!m.despierto && !m.destruido)
                {
                    m.despierto = true;
                    Llamar(m, "Awake");
                }
            }
            foreach (Transform hijo in objeto.transform.hijos.ToArray())
            {
                Despertar(hijo.gameObject);
            }
        }

        // Lo que hay ahora en pantalla no se escribe: solo lo que cambie después.
        private static void Fijar(GameObject objeto)
        {
            objeto.mostrado = objeto.activo;
            foreach (Component componente in objeto.componentes)
            {
                componente.visto = componente.Pantalla();
            }
        }

        // Al final del fotograma: se destruye todo lo que no guarda DontDestroyOnLoad y se monta la
        // escena entera antes de sus Awake.
        private static void Cargar()
        {
            string nombre = escenaPendiente;
            escenaPendiente = null;
            foreach (GameObject objeto in objetos.Where(o => o.transform.parent == null && !o.conservar).ToArray())
            {
                Destruir(objeto);
            }
            // Contacts are forgotten only here, on a scene load, so a pair that separates and
            // touches again is not reported again, unlike Unity, which sends a new Enter message
            // each time contact begins.
            contactos.Clear();
            int primero = objetos.Count;
            escenas[nombre]();
            escenaActual = nombre;
            Console.WriteLine("scene " + nombre);
            List<GameObject> nuevos = objetos.Skip(primero).ToList();
            nuevos.ForEach(Fijar);
            foreach (GameObject objeto in nuevos.Where(o => o.transform.parent == null))
            {
                Despertar(objeto);
            }
        }

        internal static void Destruir(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            obj.destruido = true;
            if (obj is GameObject objeto)
            {
                objetos.Remove(objeto);
                objeto.transform.parent?.hijos.Remove(objeto.transform);
                foreach (Component componente in objeto.componentes)
                {
                    componente.destruido = true;
                }
                foreach (Transform hijo in objeto.transform.hijos.ToArray())
                {
                    Destruir(hijo.gameObject);
                }
            }
            else if (obj is Component componente)
            {
                componente.gameObject.componentes.Remove(componente);
            }
        }

        internal static GameObject Copiar(GameObject original, Transform padre, Dictionary<Object, Object> mapa)
        {
            var copia = new GameObject(original.name) { tag = original.tag, activo = original.activo, mostrado = original.activo };
            copia.transform.parent = padre;
            copia.transform.localPosition = original.transform.localPosition;
            mapa[original] = copia;
            mapa[original.transform] = copia.transform;
            foreach (Component componente in original.componentes)
            {
                var nuevo = (Component)componente.Clonar();
                nuevo.gameObject = copia;
                if (nuevo is MonoBehaviour m)
                {
                    m.despierto = m.iniciado = false;
                }
                copia.componentes.Add(nuevo);
                mapa[componente] = nuevo;
            }
            foreach (Transform hijo in original.transform.hijos)
            {
                Copiar(hijo.gameObject, copia.transform, mapa);
            }
            return copia;
        }

        internal static void Reenlazar(Component componente, Dictionary<Object, Object> mapa)
        {
            for (Type tipo = componente.GetType(); tipo != typeof(Component); tipo = tipo.BaseType)
            {
                foreach (FieldInfo campo in tipo.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (campo.GetValue(componente) is Object valor && mapa.TryGetValue(valor, out Object copia))
                    {
                        campo.SetValue(componente, copia);
                    }
                }
            }
        }

        // Física plana, sin giro ni rozamiento: cae lo que tiene un Rigidbody2D no cinemático y un
        // BoxCollider2D activo. Al tocar otro colisionador, con un disparador se avisa
        // OnTriggerEnter2D; con uno sólido el cuerpo se queda apoyado encima y se avisa
        // OnCollisionEnter2D. Cada par se avisa una sola vez.
        private static void Fisica(float paso)
        {
            List<BoxCollider2D> todos = objetos.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.GetComponents<BoxCollider2D>()).Where(c => c.enabled).ToList();
            foreach (GameObject objeto in objetos.ToArray())
            {
                Rigidbody2D cuerpo = objeto.GetComponent<Rigidbody2D>();
                BoxCollider2D propio = objeto.GetComponent<BoxCollider2D>();
                if (objeto.destruido || !objeto.activeInHierarchy || cuerpo == null || cuerpo.isKinematic || propio == null || !propio.enabled)
                {
                    continue;
                }
                cuerpo.velocidad -= 9.81f * paso;
                objeto.transform.position = objeto.transform.position + new Vector3(0, cuerpo.velocidad * paso, 0);
                foreach (BoxCollider2D mio in todos.Where(c => Dentro(c.gameObject, objeto)).ToArray())
                {
                    foreach (BoxCollider2D otro in todos.Where(c => !Dentro(c.gameObject, objeto)).ToArray())
                    {
                        if ((mio.isTrigger && otro.isTrigger) || otro.destruido || !Solapan(mio, otro))
                        {
                            continue;
                        }
                        bool nuevo = contactos.Add((mio, otro)) && contactos.Add((otro, mio));
                        if (mio.isTrigger || otro.isTrigger)
                        {
                            if (nuevo)
                            {
                                Avisar(mio.gameObject, "OnTriggerEnter2D", otro);
                                Avisar(otro.gameObject, "OnTriggerEnter2D", mio);
                            }
                            continue;
                        }
                        // Solo se apoya sobre lo que tiene debajo; lo de encima se apoya en él.
                        float centro = mio.transform.position.y + mio.offset.y, centroOtro = otro.transform.position.y + otro.offset.y;
                        if (centro < centroOtro)
                        {
                            continue;
                        }
                        objeto.transform.position = objeto.transform.position + new Vector3(0, centroOtro + otro.size.y / 2 - centro + mio.size.y / 2, 0);
                        cuerpo.velocidad = 0;
                        if (nuevo)
                        {
                            Avisar(mio.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = otro.gameObject });
                            Avisar(otro.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = mio.gameObject });
                        }
                    }
                }
            }
        }

        private static bool Dentro(GameObject objeto, GameObject raiz)
        {
            return objeto == raiz || (objeto.transform.parent != null && Dentro(objeto.transform.parent.gameObject, raiz));
        }

        private static bool Solapan(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            // Boxes are compared by position, offset and size only, with no scale or rotation,
            // both of which Unity applies to a BoxCollider2D.
            return Math.Abs(pa.x + a.offset.x - pb.x - b.offset.x) * 2 < a.size.x + b.size.x
                && Math.Abs(pa.y + a.offset.y - pb.y - b.offset.y) * 2 < a.size.y + b.size.y;
        }

        private static void Avisar(GameObject objeto, string metodo, object argumento)
        {
            foreach (MonoBehaviour m in objeto.GetComponents<MonoBehaviour>())
            {
                Llamar(m, metodo, argumento);
            }
        }
    }
}
