using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Logged : MonoBehaviour{

    public GameObject panelInicial;
    public GameObject panelJuegos;

    public GameObject panelError;


    // Use this for initialization
    void Awake() {

        // La partida guardada se carga una vez por ejecución, antes de leerla.
        if (Game.current == null) {
            SaveLoad.Load();
        }

        // The server is asked only when a previous login is recorded; otherwise the initial panel
        // is shown.
        if (Game.current.infoUsuario.loginFacebook || Game.current.infoUsuario.loginNormal) {

            StartCoroutine(AccesoUsuario());
            
        } else {

            panelInicial.SetActive(true);

        }

    }

    // Update is called once per frame
    void Update() {

    }


    /// <summary>
    /// Each call starts a new request, so the error panel can retry as often as needed.
    /// </summary>
    public void ReintentarConexion() {
        StartCoroutine(AccesoUsuario());
    }


    private IEnumerator AccesoUsuario() {
        string peticionJsonString = JsonConvert.SerializeObject(new RegistrarAccesoUsuario {
            user_email = Game.current.infoUsuario.email,
            password = Game.current.infoUsuario.password,
            code = "towers"
        });

        var encoding = new UTF8Encoding();

        WWW accesoWWW = new WWW("https://api.example/webservice.php/log-user-access", encoding.GetBytes(peticionJsonString));

        yield return accesoWWW;

        // An empty error means only that the HTTP call worked; the server's verdict is read from
        // the body text: ERROR shows the initial panel, and a body with neither word shows no panel.
        if (string.IsNullOrEmpty(accesoWWW.error)) {

            if (accesoWWW.text.Contains("ERROR")) {
                Debug.LogError("Hay algún error al verificar el acceso del usuario. Error: " + accesoWWW.text);
                panelInicial.SetActive(true);
            } else if (accesoWWW.text.Contains("SUCCESS")) {

                // Persists the verified login state.
                SaveLoad.Save();

                AdmobManager.manager.MostrarBanner();

                panelJuegos.SetActive(true);
            }

        } else {
            panelError.SetActive(true);
            Debug.LogError("Hay algún error al verificar el acceso del usuario. Error: " + accesoWWW.error);
        }

    }

}
