// Sustituto del SDK de Facebook para Unity (Facebook.Unity y Facebook.MiniJSON): no habla con
// Facebook. El diálogo de acceso es la configuración FACEBOOK_ID, FACEBOOK_FIRST_NAME,
// FACEBOOK_LAST_NAME y FACEBOOK_EMAIL. Como el SDK guarda su token en el dispositivo, la sesión se
// guarda en un archivo bajo Application.persistentDataPath, y con ella, en lugar del servidor de
// Facebook, las puntuaciones de la aplicación. Las respuestas llegan en el orden de las llamadas.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST
    }

    public delegate void FacebookDelegate<T>(T result);

    public interface IGraphResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        Texture2D Texture { get; }
    }

    public interface ILoginResult
    {
        string Error { get; }
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public string TokenString { get; set; }
        public IEnumerable<string> Permissions { get; set; }

        public static AccessToken CurrentAccessToken
        {
            get
            {
                Perfil sesion = FB.Leer().sesion;
                if (!FB.IsInitialized || sesion == null)
                {
                    return null;
                }
                // El mismo token para el mismo usuario.
                string token = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(sesion.id)));
                return new AccessToken { TokenString = token, Permissions = sesion.permisos };
            }
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        // La sesión guardada se retoma de su archivo.
        public static void Init()
        {
            // Init takes no callback and finishes at once, unlike the SDK, whose initialization
            // completes later and reports through its callback.
            IsInitialized = true;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Entrar(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Entrar(permissions, callback);
        }

        public static void LogOut()
        {
            Estado estado = Leer();
            estado.sesion = null;
            Guardar(estado);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            var resultado = new Resultado();
            Estado estado = Leer();
            Perfil yo = estado.sesion;
            if (!IsInitialized || yo == null)
            {
                resultado.Error = "No hay sesión de Facebook";
            }
            else if (query.StartsWith("/me/picture"))
            {
                // The picture is an empty Texture2D, where the SDK would download the profile
                // image.
                resultado.Texture = new Texture2D();
            }
            else if (query.StartsWith("/me?fields="))
            {
                foreach (string campo in query.Substring("/me?fields=".Length).Split(','))
                {
                    resultado.ResultDictionary[campo] = typeof(Perfil).GetField(campo)?.GetValue(yo);
                }
            }
            else if (query == "/me/scores" && method == HttpMethod.POST)
            {
                if (!yo.permisos.Contains("publish_actions"))
                {
                    resultado.Error = "Falta el permiso publish_actions";
                }
                else
                {
                    estado.puntuaciones.RemoveAll(p => p.id == yo.id);
                    estado.puntuaciones.Add(new Puntuacion { id = yo.id, name = yo.first_name + " " + yo.last_name, score = int.Parse(formData["score"]) });
                    Guardar(estado);
                    resultado.ResultDictionary["success"] = true;
                }
            }
            else if (query.StartsWith("/app/scores") && method == HttpMethod.GET)
            {
                resultado.ResultDictionary["data"] = estado.puntuaciones.OrderByDescending(p => p.score).Take(10)
                    .Select(p => new { score = p.score, user = new { id = p.id, name = p.name } }).ToList();
            }
            else
            {
                resultado.Error = "Consulta no admitida: " + query;
            }
            // The callback runs before API returns, while the SDK calls back after the request
            // finishes.
            callback(resultado);
        }

        // El usuario de la configuración entra con los permisos pedidos, que se suman a los que ya tenía.
        private static void Entrar(IEnumerable<string> permisos, FacebookDelegate<ILoginResult> callback)
        {
            string id = Environment.GetEnvironmentVariable("FACEBOOK_ID");
            var resultado = new Resultado();
            if (string.IsNullOrEmpty(id))
            {
                resultado.Error = "Inicio de sesión cancelado";
            }
            else
            {
                Estado estado = Leer();
                List<string> anteriores = estado.sesion?.id == id ? estado.sesion.permisos : new List<string>();
                estado.sesion = new Perfil
                {
                    id = id,
                    first_name = Environment.GetEnvironmentVariable("FACEBOOK_FIRST_NAME"),
                    last_name = Environment.GetEnvironmentVariable("FACEBOOK_LAST_NAME"),
                    email = Environment.GetEnvironmentVariable("FACEBOOK_EMAIL"),
                    permisos = anteriores.Union(permisos).ToList()
                };
                Guardar(estado);
                resultado.AccessToken = AccessToken.CurrentAccessToken;
            }
            // As with API, the login result arrives before Entrar returns, while the SDK answers
            // only after its dialog closes.
            callback(resultado);
        }

        private static string Archivo
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook.json"); }
        }

        internal static Estado Leer()
        {
            return File.Exists(Archivo) ? JsonConvert.DeserializeObject<Estado>(File.ReadAllText(Archivo)) : new Estado();
        }

        private static void Guardar(Estado estado)
        {
            File.WriteAllText(Archivo, JsonConvert.SerializeObject(estado));
        }
    }

    internal class Estado
    {
        public Perfil sesion;
        public List<Puntuacion> puntuaciones = new List<Puntuacion>();
    }

    internal class Perfil
    {
        public string id, first_name, last_name, email;
        public List<string> permisos;
    }

    internal class Puntuacion
    {
        public string id, name;
        public int score;
    }

    internal class Resultado : IGraphResult, ILoginResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
        public AccessToken AccessToken { get; set; }

        public string RawResult
        {
            get { return JsonConvert.SerializeObject(ResultDictionary); }
        }

        public override string ToString()
        {
            return Error ?? RawResult;
        }
    }
}

namespace Facebook.MiniJSON
{
    // Diccionarios, listas y valores simples, leídos con Newtonsoft.Json.
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return Convertir(JToken.Parse(json));
        }

        private static object Convertir(JToken valor)
        {
            switch (valor)
            {
                case JObject objeto:
                    return objeto.Properties().ToDictionary(p => p.Name, p => Convertir(p.Value));
                case JArray lista:
                    return lista.Select(Convertir).ToList();
                default:
                    return ((JValue)valor).Value;
            }
        }
    }
}
