using UnityEngine;



public class Logout : MonoBehaviour {

    public GameObject panelJuego, panelInicial;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }


    //Esta función se llamará cuando el usuario pulse en el botón de logout
    public void LogOut() {

        AdmobManager.manager.EsconderBanner();
        // Both flags are cleared and saved, so the next Logged.Awake shows the initial panel
        // instead of verifying.
        Game.current.infoUsuario.loginFacebook = false;
        Game.current.infoUsuario.loginNormal = false;

        Facebook.Unity.FB.LogOut();

        SaveLoad.Save();

        panelJuego.SetActive(false);
        panelInicial.SetActive(true);
    }



}
