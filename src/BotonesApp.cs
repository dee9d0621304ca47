/*
 * Click handlers for menu and game buttons: each one loads a scene by name and, depending on the
 * button, hides the ad banner or preloads an interstitial through AdmobManager.manager. The
 * quick-game flag in Game.current.infoUsuario links them: BotonJugarYa sets it, BotonMenu clears
 * it, and BotonRankingFinal reads it. When the flag is set, BotonRankingFinal clears it and shows
 * the registration panel instead of loading the final ranking.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BotonesApp : MonoBehaviour {

    public GameObject panelRegistro;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    //FUNCIONES PARA LOS BOTONES

    //Boton Play.
    public void BototonJugar()
    {

        AdmobManager.manager.EsconderBanner();
        AdmobManager.manager.CargarIntersticial();

        // Time.timeScale is global and persists across scene loads, so play, quick play and replay
        // all reset it to 1 before entering the game scene.
        Time.timeScale = 1;
       
        SceneManager.LoadScene("Juego");
    }

    //Boton JugarYa
    public void BotonJugarYa() {
        AdmobManager.manager.CargarIntersticial();
        Game.current.infoUsuario.partidaRapida = true;

        Time.timeScale = 1;

        SceneManager.LoadScene("Juego");

    }

    //Boton Replay.
    public void BotonReplay()
    {
        AdmobManager.manager.CargarIntersticial();

        Time.timeScale = 1;

        SceneManager.LoadScene("Juego");
    }

    //Botont Ranking.
    public void BotonRanking()
    {
        AdmobManager.manager.EsconderBanner();

        SceneManager.LoadScene("RankingGeneral");
    }

    //Boton instrucciones.
    public void BotonInstrucciones()
    {
        AdmobManager.manager.EsconderBanner();

        SceneManager.LoadScene("Instrucciones");
    }

    //Botont Menu.
    public void BotonMenu()
    {
        Game.current.infoUsuario.partidaRapida = false;

        SceneManager.LoadScene("Menu");
    }


    //Boton Compartir.
    public void BotonCompartir()
    {
        NativeShare share = new NativeShare();
        share.Share("¡Juega a Skyscraper y construye el rascacielos más alto de la ciudad!", null, "http://games.example/SkyscraperMobile/index.html", "Juega a Skyscraper");

    }



    //Boton Ranking final para ir a ranking de partida.
    public void BotonRankingFinal() {

        if (Game.current.infoUsuario.partidaRapida) {

            Game.current.infoUsuario.partidaRapida = false;

            panelRegistro.SetActive(true);

        } else {

            SceneManager.LoadScene("RankingFinal");
        }
    }




}
