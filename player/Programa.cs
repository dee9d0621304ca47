// El arranque hace la parte de Unity: registra las escenas, carga Menu y corre 60 fotogramas por
// segundo, con una orden por línea de la entrada estándar (las órdenes, en README.md).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Programa
{
    // Fotogramas que faltan para leer la orden siguiente. Menu se carga en el primer fotograma y
    // sus Start corren en el segundo: las órdenes empiezan después, como nada se pulsa en Unity
    // antes de que arranque la escena.
    private static int espera = 2;

    public static void Main()
    {
        Escenas.Registrar();
        SceneManager.LoadScene("Menu");
        var lineas = new BlockingCollection<string>();
        new Thread(() =>
        {
            string leida;
            while ((leida = Console.ReadLine()) != null)
            {
                lineas.Add(leida);
            }
            lineas.CompleteAdding();
        }) { IsBackground = true }.Start();

        // Con la entrada redirigida se espera cada línea, así un guion corre igual cada vez.
        Stopwatch reloj = Stopwatch.StartNew();
        for (long fotograma = 1; ; fotograma++)
        {
            string linea;
            while (espera == 0 && lineas.TryTake(out linea, Console.IsInputRedirected ? -1 : 0))
            {
                Ejecutar(linea);
            }
            Motor.Fotograma();
            if (espera > 0)
            {
                espera--;
            }
            else if (lineas.IsCompleted)
            {
                return;
            }
            Thread.Sleep((int)Math.Max(0, fotograma * 1000 / 60 - reloj.ElapsedMilliseconds));
        }
    }

    public static void Ejecutar(string linea)
    {
        string[] partes = linea.Trim().Split(' ', 2);
        string resto = partes.Length > 1 ? partes[1] : "";
        switch (partes[0])
        {
            case "click":
                MonoBehaviour boton = Motor.objetos.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>())
                    .FirstOrDefault(m => m.enabled && m.GetType().GetMethod(resto, Type.EmptyTypes) != null);
                if (boton == null)
                {
                    Console.WriteLine("no hay botón " + resto);
                }
                else
                {
                    Motor.Llamar(boton, resto);
                }
                break;
            case "type":
                string[] campo = resto.Split(' ', 2);
                InputField entrada = Motor.Buscar(campo[0])?.GetComponent<InputField>();
                if (entrada == null)
                {
                    Console.WriteLine("no hay campo " + campo[0]);
                }
                else
                {
                    entrada.text = campo.Length > 1 ? campo[1] : "";
                }
                break;
            case "tap":
                Motor.tocar = true;
                break;
            case "back":
                Motor.atras = true;
                break;
            case "push":
                string[] mensaje = (resto + "|||").Split('|');
                FirebaseMessaging.Entregar(new FirebaseMessage
                {
                    Notification = new FirebaseNotification { Title = mensaje[0], Body = mensaje[1], Tag = mensaje[2] },
                    Data = mensaje[3].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(d => d.Split('=', 2))
                        .ToDictionary(d => d[0], d => d.Length > 1 ? d[1] : "")
                });
                break;
            case "wait":
                espera = (int)Math.Round(double.Parse(resto, CultureInfo.InvariantCulture) * 60);
                break;
            case "":
                break;
            default:
                Console.WriteLine("orden desconocida: " + linea);
                break;
        }
    }
}
