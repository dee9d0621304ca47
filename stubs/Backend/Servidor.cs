// Sustituto del servicio web del juego (backend.example y api.example): no es el servidor del juego,
// sino uno pequeño que guarda en memoria las cuentas y las puntuaciones y responde, en JSON compacto,
// a los POST de /webservice.php/NOMBRE como los leen los scripts.
// Se arranca con la dirección en la que escucha: dotnet run --project stubs/Backend -- http://127.0.0.1:5081
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Backend
{
    public class Cuenta
    {
        public string id, email, name, password, icon, firebase_token;
    }

    // Lo que guarda el servidor: las cuentas y la mejor puntuación de cada cuenta en cada juego.
    public class Datos
    {
        public List<Cuenta> cuentas = new List<Cuenta>();
        public Dictionary<(string email, string juego), int> mejores = new Dictionary<(string email, string juego), int>();
    }

    public static class Servidor
    {
        public static void Main(string[] args)
        {
            Crear(args[0], new Datos()).Run();
        }

        public static WebApplication Crear(string direccion, Datos datos)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            WebApplication app = builder.Build();
            app.Urls.Add(direccion);
            app.MapPost("/webservice.php/{nombre}", async (string nombre, HttpRequest peticion) =>
            {
                JsonNode cuerpo = await JsonNode.ParseAsync(peticion.Body);
                lock (datos)
                {
                    return Results.Text(JsonSerializer.Serialize(Responder(nombre, cuerpo, datos.cuentas, datos.mejores)), "application/json");
                }
            });
            return app;
        }

        private static object Responder(string nombre, JsonNode cuerpo, List<Cuenta> cuentas, Dictionary<(string, string), int> mejores)
        {
            string Campo(string clave) => (string)cuerpo[clave];
            Cuenta cuenta = cuentas.Find(c => c.email == Campo("user_email"));
            bool valida = cuenta != null && cuenta.password == Campo("password");
            switch (nombre)
            {
                case "register-user":
                case "register-facebook-user":
                    if (cuentas.Exists(c => c.email == Campo("email")))
                    {
                        return Error("El usuario ya existe");
                    }
                    // La contraseña normal se guarda como su MD5, que es lo que se envía después; la de
                    // Facebook (su token), tal cual.
                    string contraseña = Campo("password");
                    var nueva = new Cuenta
                    {
                        id = (cuentas.Count + 1).ToString(),
                        email = Campo("email"),
                        name = Campo("name"),
                        password = nombre == "register-user" ? Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(contraseña))) : contraseña,
                        icon = Campo("icon"),
                        firebase_token = Campo("firebase_token")
                    };
                    cuentas.Add(nueva);
                    return Exito(new { id = nueva.id });
                case "verify-user":
                    return valida ? Exito(new { id = cuenta.id, name = cuenta.name, email = cuenta.email, icon = cuenta.icon }) : Error("Usuario o contraseña incorrectos");
                case "log-user-access":
                    return valida ? Exito(new { }) : Error("Usuario o contraseña incorrectos");
                case "mole-game-ranking":
                    List<Fila> tabla = Tabla(Campo("game_id"), cuentas, mejores);
                    return tabla.Count == 0 ? Exito(new object[0]) : Exito(new { scores = tabla.Take(10) });
                case "mole-game-upload-score":
                    if (!valida)
                    {
                        return Error("Usuario o contraseña incorrectos");
                    }
                    var clave = (cuenta.email, Campo("game_id"));
                    int puntos = int.Parse(Campo("score"));
                    if (!mejores.TryGetValue(clave, out int mejor) || puntos > mejor)
                    {
                        mejores[clave] = puntos;
                    }
                    tabla = Tabla(Campo("game_id"), cuentas, mejores);
                    int i = tabla.FindIndex(f => f.user.id == cuenta.id);
                    return Exito(new
                    {
                        position = i + 1,
                        user_score = tabla[i].score,
                        scores_above = tabla.Skip(Math.Max(0, i - 2)).Take(Math.Min(i, 2)),
                        scores_below = tabla.Skip(i + 1).Take(2)
                    });
                default:
                    return Error("Servicio desconocido: " + nombre);
            }
        }

        // Las cuentas con puntuación en el juego, de la mejor a la peor, con su posición.
        private static List<Fila> Tabla(string juego, List<Cuenta> cuentas, Dictionary<(string email, string juego), int> mejores)
        {
            return mejores.Where(m => m.Key.juego == juego).OrderByDescending(m => m.Value)
                .Select((m, i) =>
                {
                    Cuenta c = cuentas.Find(c => c.email == m.Key.email);
                    return new Fila(i + 1, m.Value.ToString(), new Usuario(c.id, c.name, c.icon));
                }).ToList();
        }

        private static object Exito(object data)
        {
            return new { code = "SUCCESS", data };
        }

        private static object Error(string data)
        {
            return new { code = "ERROR", data };
        }
    }

    public record Fila(int position, string score, Usuario user);

    public record Usuario(string id, string name, string icon);
}
