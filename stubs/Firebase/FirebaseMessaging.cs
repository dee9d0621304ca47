// Sustituto de Firebase Cloud Messaging (Firebase.Messaging): no hay servidor de Firebase. El token
// de registro de esta instalación lo crea el sustituto y lo guarda bajo
// Application.persistentDataPath; los mensajes los entrega la orden `push` del arranque.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        // Quien se suscribe recibe enseguida el token de esta instalación.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                string archivo = Path.Combine(Application.persistentDataPath, "firebase_token");
                if (!File.Exists(archivo))
                {
                    File.WriteAllText(archivo, Guid.NewGuid().ToString("N"));
                }
                value(null, new TokenReceivedEventArgs { Token = File.ReadAllText(archivo) });
            }
            remove
            {
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static void Entregar(FirebaseMessage mensaje)
        {
            MessageReceived?.Invoke(null, new MessageReceivedEventArgs { Message = mensaje });
        }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token;
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message;
    }

    public class FirebaseMessage
    {
        public FirebaseNotification Notification;
        public IDictionary<string, string> Data;
    }

    public class FirebaseNotification
    {
        public string Title, Body, Tag;
    }
}
