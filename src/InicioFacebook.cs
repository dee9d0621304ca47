/*
 * Signs a player in with Facebook. It initialises the SDK and asks for read permissions, then
 * fetches the profile fields and the large profile picture through two Graph API calls. Once the
 * picture arrives, the collected profile is posted as JSON to the registration endpoint. A success
 * reply, or an error reply saying the user already exists, leads on to the access-logging request.
 * When that request succeeds, the session is marked as a Facebook login, saved, and the game panel
 * is shown. The failure branches reactivate the initial panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System;

public class InicioFacebook : MonoBehaviour
{
    public GameObject panelInicial;
    public GameObject panelJuego;
    public GameObject panelError;
    /// <summary>
    /// Created by AccessTokenCallBack and completed with the image by GetPicture; both coroutines
    /// below read from it.
    /// </summary>
    private UsuarioFacebook usuario;
    private string facebookToken;

    private void Start()
    {
        if (!FB.IsInitialized)
        {
            //Inicializa FB SDK
            FB.Init();
        }
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void BotonLoginFacebook()
    {
        // Hidden as soon as the button is pressed; the callbacks reactivate it on failure. If the
        // SDK is not initialised yet, no login is attempted.
        panelInicial.SetActive(false);

        if (FB.IsInitialized)
        {
            var permisos = new List<string>()
            {
                "public_profile","email","user_friends"
            };

            FB.LogInWithReadPermissions(permisos, FaceBookCallback);
        }
    }


    private void FaceBookCallback(ILoginResult result)
    {
        if (result.Error != null)
        {
            panelInicial.SetActive(true);
        }

        // The access token string is kept because the backend receives it as the password in both
        // the registration request and the access request.
        if (FB.IsLoggedIn)
        {
            facebookToken = result.AccessToken.TokenString;
            // Both Graph requests are sent together. Registration starts only from GetPicture, so
            // it relies on the profile callback having already created usuario.
            FB.API("/me?fields=first_name,last_name,email,id", HttpMethod.GET, AccessTokenCallBack);
            FB.API("/me/picture?type=large", HttpMethod.GET, GetPicture);
        }
        else
        {
            panelInicial.SetActive(true);
        }
    }

    private void AccessTokenCallBack(IGraphResult result)
    {
        usuario = new UsuarioFacebook();

        usuario.email = result.ResultDictionary["email"].ToString();
        // First and last name are joined with a single space.
        usuario.nombre = result.ResultDictionary["first_name"].ToString() + " " + result.ResultDictionary["last_name"].ToString();
        usuario.id = result.ResultDictionary["id"].ToString();
        usuario.token = facebookToken;
    }

    private void GetPicture(IGraphResult result)
    {
        if (result.Error == null)
        {
            // The texture is PNG-encoded and sent as a Base64 string in the icon field.
            byte[] imagenBytes = result.Texture.EncodeToPNG();
            usuario.imagen = Convert.ToBase64String(imagenBytes);
            // Started by name, so this string must match the coroutine's method name.
            StartCoroutine("RegistrarUsuarioFacebook");
        }
        else
        {
            panelInicial.SetActive(true);
        }
    }

    /*
     * Función para registrar usuario de Facebook en el backend
     * 
     */
    public IEnumerator RegistrarUsuarioFacebook()
    {
        // The Facebook access token travels in the password field, and firebase_token is the value
        // FirebaseManager stored.
        PeticionCreacionUsuarioFacebook registroFacebook = new PeticionCreacionUsuarioFacebook
        {
            email = this.usuario.email,
            name = this.usuario.nombre,
            facebook_id = this.usuario.id,
            password = this.usuario.token,
            icon = this.usuario.imagen,
            code = "towers",
            firebase_token = Game.current.infoUsuario.token
        };

        string peticionJsonString = JsonConvert.SerializeObject(registroFacebook);
        UTF8Encoding encoding = new UTF8Encoding();
        // Passing a body makes WWW send a POST; the yield below resumes once the response or an
        // error is available.
        WWW facebookWWW = new WWW("https://backend.example/webservice.php/register-facebook-user", encoding.GetBytes(peticionJsonString));
        yield return facebookWWW;

        // The error property covers transport failures. Server-side outcomes are read from the
        // body text below.
        if (!string.IsNullOrEmpty(facebookWWW.error))
        {
            Debug.LogError("Hay algún error al crear usuario en Facebook. Error: " + facebookWWW.error);
            panelError.SetActive(true);
            panelInicial.SetActive(true);
        }
        else if (facebookWWW.text.Contains("ERROR"))
        {
            // An existing account is handled like a new one: the profile is copied into the
            // session and access is logged.
            if (facebookWWW.text.Contains("El usuario ya existe"))
            {
                Debug.Log("El usuario ya existe");
                Game.current.infoUsuario.email = this.usuario.email;
                Game.current.infoUsuario.nombre = this.usuario.nombre;
                Game.current.infoUsuario.id = this.usuario.id;
                // The session password holds the Facebook access token, not a hash.
                Game.current.infoUsuario.password = this.usuario.token;
                StartCoroutine("AccesoUsuario");
            }
            else
            {
                Debug.LogError("Hay algún error al crear usuario en Facebook. Error: " + facebookWWW.text);
                panelInicial.SetActive(true);
            }
        }
        else if (facebookWWW.text.Contains("SUCCESS"))
        {
            Debug.Log("Usuario de facebook creado");
            Game.current.infoUsuario.email = this.usuario.email;
            Game.current.infoUsuario.nombre = this.usuario.nombre;
            Game.current.infoUsuario.id = this.usuario.id;
            Game.current.infoUsuario.password = this.usuario.token;
            StartCoroutine("AccesoUsuario");
        }
    }

    /*
     * Función para registrar el acceso del usuario
     * 
     */

     private IEnumerator AccesoUsuario()
    {
        // Built from the local usuario fields rather than from Game.current, unlike the email path
        // in WebServices.
        RegistrarAccesoUsuario peticionAcceso = new RegistrarAccesoUsuario
        {
            user_email = this.usuario.email,
            password = this.usuario.token,
            code = "towers"
        };

        string peticionJsonString = JsonConvert.SerializeObject(peticionAcceso);
        UTF8Encoding encoding = new UTF8Encoding();
        WWW accesoWWW = new WWW("https://backend.example/webservice.php/log-user-access", encoding.GetBytes(peticionJsonString));
        yield return accesoWWW;

        if (!string.IsNullOrEmpty(accesoWWW.error))
        {
            this.panelError.SetActive(true);
            Debug.LogError("Hay algún error al verificar el acceso del usuario. Error: " + accesoWWW.error);
            panelInicial.SetActive(true);
        }
        else if (accesoWWW.text.Contains("ERROR"))
        {
            Debug.LogError("Hay algún error al verificar el acceso del usuario. Error: " + accesoWWW.text);
            panelInicial.SetActive(true);
        }
        else if (accesoWWW.text.Contains("SUCCESS"))
        {
            // Marks which login path was used before SaveLoad.Save writes Game.current to disk.
            Game.current.infoUsuario.loginNormal = false;
            Game.current.infoUsuario.loginFacebook = true;

            SaveLoad.Save();
            AdmobManager.manager.MostrarBanner();
            panelJuego.SetActive(true);
        }
    }
}

/// <summary>
/// Profile gathered from the Graph replies: token is the Facebook access token and imagen is the
/// Base64 PNG.
/// </summary>
public class UsuarioFacebook
{
    public string nombre;
    public string email;
    public string id;
    public string token;
    public string imagen;
}

/// <summary>
/// Request body for the registration endpoint. The field names are serialized verbatim as JSON
/// keys.
/// </summary>
public class PeticionCreacionUsuarioFacebook
{
    public string email;
    public string name;
    public string facebook_id;
    public string password;
    public string icon;
    public string code;
    public string firebase_token;
}

/// <summary>
/// Reply shape: a code plus a nested data object carrying an id.
/// </summary>
public class RespuestaCreacionUsuarioFacebook
{
    public string code;
    public DatosRespuestaCreacionUsuarioFacebook data;

}

public class DatosRespuestaCreacionUsuarioFacebook
{
    public string id;
}
