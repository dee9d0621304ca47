/*
 * Keeps one FirebaseManager alive across scene loads and subscribes it to Firebase Messaging
 * events when it starts. The registration token it receives is stored privately and also copied
 * into Game.current.infoUsuario.token, which the registration and login requests later send as
 * firebase_token. Incoming messages are only written to the log.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Messaging;
using UnityEngine;

public class FirebaseManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to run Awake; any later instance destroys its own GameObject
    /// instead.
    /// </summary>
    public static FirebaseManager manager;
    private string tokenUsuario;

    private void Awake()
    {
        if(manager == null)
        {
            DontDestroyOnLoad(this.gameObject);
            manager = this;
        }else if(manager != this)
        {
            Destroy(this.gameObject);
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Recibido token de registro");
        tokenUsuario = token.Token;
        // Game.current must already exist, via SaveLoad.Load, when this event fires, because the
        // token is written straight into it.
        Game.current.infoUsuario.token = token.Token;
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Titulo: " + e.Message.Notification.Title);
        Debug.Log("Body: " + e.Message.Notification.Body);
        Debug.Log("Tag: " + e.Message.Notification.Tag);
        Debug.Log("Datos mensaje...");
        IDictionary<string, string> datos = e.Message.Data;
        // Logs one line per key and value pair; with an empty Data dictionary only the header line
        // above is logged.
        foreach(KeyValuePair<string,string> item in datos)
        {
            Debug.Log("Clave: " + item.Key + "          Valor: " + item.Value);
        }
    }

    public string GetTokenUsuario()
    {
        return tokenUsuario;
    }
}
