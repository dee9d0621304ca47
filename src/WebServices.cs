/*
 * Handles email sign-up and login from UI input fields. Registration validates the form and posts
 * it; on success it stores the returned id and the MD5 hex of the password. Login posts the email
 * with the hashed password and stores the profile the server returns. Both paths then post the
 * stored email and hash to the access-logging endpoint. Success there marks a normal login, saves
 * the session and shows the game panel. Replies are classified by searching their text for ERROR
 * and SUCCESS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;
using System;

public class WebServices : MonoBehaviour
{
    [Header("Campos Registro")]
    public InputField nombreRegistro;
    public InputField emailRegistro;
    public InputField contraseñaRegistro;
    public GameObject panelRegistro;

    [Header("Campos Login")]
    public InputField emailVerificar;
    public InputField contraseñaVerificar;
    public GameObject panelLogin;

    [Header("Jugar")]
    public GameObject panelJuego;

    [Header("Error")]
    public GameObject panelError;
    public GameObject panelInicio;
    public GameObject panelUsuarioErroneo;
    public GameObject panelInfoErronea;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    // Funciones para los botones
    public void BotonRegistrar()
    {

        // An invalid form leaves the registration panel open; CamposValidos already showed
        // panelInfoErronea.
        if (CamposValidos())
        {
            this.panelRegistro.SetActive(false);
            StartCoroutine("RegistrarUsuarioNormal");
        }
    }

    public void BotonLogin()
    {
        // Login has no local validation. The panel is hidden here, and the failure branches
        // reactivate it.
        this.panelLogin.SetActive(false);
        StartCoroutine("VerificarUsuarioNormal");
    }

    private bool CamposValidos()
    {
        // The checks run in this order: all three fields non-empty; the email has "@" and "." and
        // no spaces; the password has no spaces; the name does not start with a space. Each
        // failing check shows the same info panel.
        if (this.emailRegistro.text != string.Empty && this.nombreRegistro.text != string.Empty &&
            this.contraseñaRegistro.text != string.Empty)
        {
            if (this.emailRegistro.text.Contains("@") && this.emailRegistro.text.Contains(".") &&
                !this.emailRegistro.text.Contains(" "))
            {
                if (!this.contraseñaRegistro.text.Contains(" "))
                {
                    // Indexing is safe here because an empty name was already rejected above.
                    if(this.nombreRegistro.text[0] != ' ')
                    {
                        return true;
                    }
                    else
                    {
                        panelInfoErronea.SetActive(true);
                        return false;
                    }
                }
                else
                {
                    panelInfoErronea.SetActive(true);
                    return false;
                }
            }
            else
            {
                panelInfoErronea.SetActive(true);
                return false;
            }
        }
        else
        {
            panelInfoErronea.SetActive(true);
            return false;
        }
    }


    // Función para registrar usuario
    private IEnumerator RegistrarUsuarioNormal()
    {
        // The plain password is sent in the request; the hash is stored locally only after a
        // successful reply.
        PeticionCrearUsuario usuarioNormal = new PeticionCrearUsuario
        {
            email = this.emailRegistro.text,
            name = this.nombreRegistro.text,
            password = this.contraseñaRegistro.text,
            icon = null,
            code = "towers",
            firebase_token = Game.current.infoUsuario.token
        };

        string requestJsonString = JsonConvert.SerializeObject(usuarioNormal);
        UTF8Encoding encoding = new UTF8Encoding();
        WWW registrarWWW = new WWW("https://backend.example/webservice.php/register-user", encoding.GetBytes(requestJsonString));
        yield return registrarWWW;

        // A transport error reopens the form with the generic error panel. Server-side errors come
        // back in the body instead.
        if (!string.IsNullOrEmpty(registrarWWW.error))
        {
            this.panelError.SetActive(true);
            this.panelRegistro.SetActive(true);
        }
        else if (registrarWWW.text.Contains("ERROR"))
        {
            if (registrarWWW.text.Contains("El usuario ya existe"))
            {
                Debug.Log("El usuario ya existe");
                panelRegistro.SetActive(true);
                panelInfoErronea.SetActive(true);
            }
            else
            {
                Debug.LogError("Hay algún error al crear usuario. Error: " + registrarWWW.text);
                panelRegistro.SetActive(true);
                panelInfoErronea.SetActive(true);
            }
        }
        else if (registrarWWW.text.Contains("SUCCESS"))
        {
            Debug.Log("Registro satisfactorio");
            // Parsed only to read data.id, the new account id assigned by the server.
            RespuestaCrearUsuario objetoRespuesta = JsonConvert.DeserializeObject<RespuestaCrearUsuario>(registrarWWW.text);
            Game.current.infoUsuario.email = this.emailRegistro.text;
            Game.current.infoUsuario.nombre = this.nombreRegistro.text;
            Game.current.infoUsuario.id = objetoRespuesta.data.id;
            // Stores the hash in the same form VerificarUsuarioNormal sends it, so AccesoUsuario
            // sends the same kind of value after either path.
            Game.current.infoUsuario.password = Md5Sum(this.contraseñaRegistro.text);
            
            StartCoroutine("AccesoUsuario");
        }
    }


    // Función para verificar un usuario
    private IEnumerator VerificarUsuarioNormal()
    {

        PeticionVerificarUsuario peticionVerificar = new PeticionVerificarUsuario
        {
            user_email = this.emailVerificar.text,
            password = Md5Sum(this.contraseñaVerificar.text),
            code = "towers",
            firebase_token = Game.current.infoUsuario.token
        };

        string peticionJsonString = JsonConvert.SerializeObject(peticionVerificar);
        UTF8Encoding encoding = new UTF8Encoding();
        WWW verificarWWW = new WWW("https://backend.example/webservice.php/verify-user", encoding.GetBytes(peticionJsonString));
        yield return verificarWWW;

        if (!string.IsNullOrEmpty(verificarWWW.error))
        {
            this.panelError.SetActive(true);
            this.panelLogin.SetActive(true);
            Debug.LogError("Hay algún error al verificar usuario. Error: " + verificarWWW.error);
            panelUsuarioErroneo.SetActive(true);
        }
        else if (verificarWWW.text.Contains("ERROR"))
        {
            Debug.LogError("Hay algún error al verificar usuario. Error: " + verificarWWW.text);
            panelLogin.SetActive(true);
            panelUsuarioErroneo.SetActive(true);
        }
        else if (verificarWWW.text.Contains("SUCCESS"))
        {
            Debug.Log("Usuario verificado");
            RespuestaVerificarUsuario objetoRespuesta = JsonConvert.DeserializeObject<RespuestaVerificarUsuario>(verificarWWW.text);
            // The email and name come from the server reply, not from the typed fields.
            Game.current.infoUsuario.email = objetoRespuesta.data.email;
            Game.current.infoUsuario.nombre = objetoRespuesta.data.name;
            Game.current.infoUsuario.id = objetoRespuesta.data.id;
            Game.current.infoUsuario.password = Md5Sum(this.contraseñaVerificar.text);
            StartCoroutine("AccesoUsuario");
        }
    }

    private IEnumerator AccesoUsuario()
    {
        RegistrarAccesoUsuario peticionAcceso = new RegistrarAccesoUsuario
        {
            user_email = Game.current.infoUsuario.email,
            password = Game.current.infoUsuario.password,
            code = "towers"
        };

        string peticionJsonString = JsonConvert.SerializeObject(peticionAcceso);
        UTF8Encoding encoding = new UTF8Encoding();
        WWW accesoWWW = new WWW("https://backend.example/webservice.php/log-user-access", encoding.GetBytes(peticionJsonString));
        yield return accesoWWW;

        // A transport error only shows the error panel. An ERROR reply reactivates panelInicio
        // instead.
        if (!string.IsNullOrEmpty(accesoWWW.error))
        {
            this.panelError.SetActive(true);
            Debug.LogError("Hay algún error al verificar el acceso del usuario. Error: " + accesoWWW.error);
        }
        else if (accesoWWW.text.Contains("ERROR"))
        {
            Debug.LogError("Hay algún error al verificar el acceso del usuario. Error: " + accesoWWW.text);
            panelInicio.SetActive(true);
        }
        else if (accesoWWW.text.Contains("SUCCESS"))
        {
            // Records the email login path before SaveLoad.Save writes the session to disk.
            Game.current.infoUsuario.loginNormal = true;
            Game.current.infoUsuario.loginFacebook = false;

            SaveLoad.Save();

            AdmobManager.manager.MostrarBanner();
            panelJuego.SetActive(true);
        }


    }

    /// <summary>
    /// Hashes the UTF-8 bytes with MD5 and writes each of the 16 hash bytes as two lowercase hex
    /// digits, giving 32 characters.
    /// </summary>
    private string Md5Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Convert.ToString gives one digit for values below 16, so the padding makes 0x0A
            // become "0a" instead of "a".
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}


/// <summary>
/// Login request body. The field names are serialized verbatim as JSON keys.
/// </summary>
public class PeticionVerificarUsuario
{
    public string user_email;
    public string password;
    public string code;
    public string firebase_token;
}

/// <summary>
/// Login reply. Its data object supplies the id, name and email stored in the session.
/// </summary>
public class RespuestaVerificarUsuario
{
    public string code;
    public DatosRespuestaVerificarUsuario data;

}


public class DatosRespuestaVerificarUsuario
{
    public string id;
    public string name;
    public string email;
    public string icon;

}

/// <summary>
/// Registration request body. The password is sent as typed, and icon is left null for email
/// accounts.
/// </summary>
public class PeticionCrearUsuario
{
    public string email;
    public string name;
    public string password;
    public string icon;
    public string code;
    public string firebase_token;
}


public class RespuestaCrearUsuario
{
    public string code;
    public DatosRespuestaCrearUsuario data;

}

public class DatosRespuestaCrearUsuario
{
    public string id;
}

/// <summary>
/// Access-logging request body, shared with the Facebook flow in InicioFacebook.
/// </summary>
public class RegistrarAccesoUsuario
{
    public string user_email;
    public string password;
    public string code;
}
