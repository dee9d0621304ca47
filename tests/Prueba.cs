/*
 * A base class for xUnit tests that drive the game through Programa's commands against an
 * in-memory Backend server. The constructor gives each test a new temporary folder and a free
 * loopback port, sets environment variables for them, and sends console output to a buffer that
 * Salida reads. A test starts the backend with Servidor, resets engine state and opens Menu with
 * Arrancar, then steps frames with Orden, Pulsar, Hasta or Fotogramas; Puntuacion writes scores
 * straight into datos. Tests run one at a time because the engine, the console and the environment
 * belong to the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Backend;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Cada prueba es una instalación nueva, con su carpeta de datos y su servidor, y pasa por las
// escenas y las órdenes del arranque.
public abstract class Prueba : IDisposable
{
    protected readonly string carpeta = Directory.CreateTempSubdirectory().FullName;
    protected readonly Datos datos = new Datos();
    private readonly StringWriter salida = new StringWriter();
    private readonly string direccion;
    private WebApplication servidor;

    protected Prueba()
    {
        // Port 0 makes the system choose a free port, and the listener stops at once so Backend
        // can bind that same port.
        var libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        direccion = "http://127.0.0.1:" + ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        Environment.SetEnvironmentVariable("WEBSERVICE_URL", direccion);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", carpeta);
        // Environment variables last for the whole process, so clearing this keeps a Facebook user
        // set by an earlier test from carrying over.
        Environment.SetEnvironmentVariable("FACEBOOK_ID", null);
        Console.SetOut(salida);
        Escenas.Registrar();
    }

    protected string Salida
    {
        get { return salida.ToString(); }
    }

    // Una ejecución nueva del arranque, que abre Menu y corre su primer fotograma.
    protected void Arrancar()
    {
        foreach (GameObject objeto in Motor.objetos.ToArray())
        {
            UnityEngine.Object.Destroy(objeto);
        }
        Game.current = null;
        Time.timeScale = 1;
        AudioListener.volume = 1;
        SceneManager.LoadScene("Menu");
        // Two frames, matching espera = 2 in Programa: Menu loads in the first and its Start
        // methods run in the second.
        Fotogramas(2);
    }

    // Si se nombra un servicio, ese contesta siempre el cuerpo dado.
    protected void Servidor(string servicio = null, string cuerpo = null)
    {
        servidor = Backend.Servidor.Crear(direccion, datos);
        if (servicio != null)
        {
            // A matching request gets cuerpo written as is and never reaches Backend's handler;
            // any other path goes on through siguiente.
            servidor.Use((contexto, siguiente) => contexto.Request.Path == "/webservice.php/" + servicio ? contexto.Response.WriteAsync(cuerpo) : siguiente(contexto));
        }
        servidor.StartAsync().Wait();
    }

    protected void Parar()
    {
        servidor.StopAsync().Wait();
    }

    protected static void Orden(params string[] ordenes)
    {
        foreach (string orden in ordenes)
        {
            Programa.Ejecutar(orden);
        }
    }

    // Pulsa un botón y corre el fotograma en que hace efecto.
    protected static void Pulsar(string metodo)
    {
        Orden("click " + metodo);
        Motor.Fotograma();
    }

    // Corre fotogramas hasta que se cumple la condición.
    protected static void Hasta(Func<bool> condicion)
    {
        for (int i = 0; !condicion(); i++)
        {
            // With Sleep(1) per frame, this gives the condition at least about three seconds
            // before the test fails.
            Assert.True(i < 3000, "la condición no llegó a cumplirse");
            Motor.Fotograma();
            Thread.Sleep(1);
        }
    }

    protected static void Fotogramas(int cuantos)
    {
        for (int i = 0; i < cuantos; i++)
        {
            Motor.Fotograma();
        }
    }

    protected static bool Activo(string nombre)
    {
        return Motor.Buscar(nombre).activeSelf;
    }

    protected static string Texto(string nombre)
    {
        return Motor.Buscar(nombre).GetComponent<Text>().text;
    }

    protected void Registrar(string nombre, string email, string contraseña)
    {
        Orden("type nombreRegistro " + nombre, "type emailRegistro " + email, "type contraseñaRegistro " + contraseña, "click BotonRegistrar");
        Hasta(() => Activo("panelJuego"));
    }

    // El usuario que entrará en el diálogo de Facebook.
    protected static void Facebook(string id, string nombre, string apellido)
    {
        Environment.SetEnvironmentVariable("FACEBOOK_ID", id);
        Environment.SetEnvironmentVariable("FACEBOOK_FIRST_NAME", nombre);
        Environment.SetEnvironmentVariable("FACEBOOK_LAST_NAME", apellido);
        Environment.SetEnvironmentVariable("FACEBOOK_EMAIL", id + "@facebook.example");
    }

    protected static void EntrarConFacebook(string id, string nombre, string apellido)
    {
        Facebook(id, nombre, apellido);
        Orden("click BotonLoginFacebook");
        Hasta(() => Activo("panelJuego"));
    }

    // Una cuenta del servidor con su mejor puntuación en el juego.
    protected void Puntuacion(string nombre, string email, int puntos)
    {
        if (!datos.cuentas.Exists(c => c.email == email))
        {
            // The c prefix (c0 for the first account) keeps these ids apart from the 1, 2, ...
            // that register-user assigns.
            datos.cuentas.Add(new Cuenta { id = "c" + datos.cuentas.Count, email = email, name = nombre });
        }
        // Game 4 is the one Ranking asks for. The score is overwritten even when it is lower,
        // unlike mole-game-upload-score, which keeps the best.
        datos.mejores[(email, "4")] = puntos;
    }

    public void Dispose()
    {
        // Uses ?. because a test that never called Servidor has no server to stop.
        servidor?.StopAsync().Wait();
    }
}
