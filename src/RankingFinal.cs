/*
 * Uploads the finished game's score and shows the player's place in the ranking.
 * SubirPuntuacionRanking posts the stored credentials and Game.current.infoUsuario.puntuacion as
 * JSON. On success the reply is kept in respuestaSubirPuntuacion, CrearRankingSubida fills the
 * shared static ArrayPuntuaciones list, and RellenarRanking writes the three columns. For Facebook
 * users the score is also posted through the Graph API: at once if the token already has publish
 * permission, otherwise from FacebookCallback after LogInFace obtains that permission.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;





public class RankingFinal : MonoBehaviour {

  //Variables para descargar el ranking
  [Header("Descarga del ranking")]
  public Text posicion;
  public Text nombre, puntuacion;
  public GameObject panelFacebook;
  public GameObject panelError, carga;

  //Variables para recoger la respuesta del servidor
  RespuestaSubirPuntuacion respuestaSubirPuntuacion;

  // Use this for initialization
  void Start() {

    // BotonContinuar runs this same upload again.
    StartCoroutine(SubirPuntuacionRanking());

  }

  // Update is called once per frame
  void Update() {

  }


  public void BotonContinuar() {

    StartCoroutine(SubirPuntuacionRanking());
  }


  private IEnumerator SubirPuntuacionRanking() {
    string requestJsonString = JsonConvert.SerializeObject(new PeticionSubirRanking {
      user_email = Game.current.infoUsuario.email,
      password = Game.current.infoUsuario.password,
      game_id = "4",
      score = Game.current.infoUsuario.puntuacion.ToString()
    });

    var encoding = new UTF8Encoding();

    WWW subirPuntuacionWWW = new WWW("https://api.example/webservice.php/mole-game-upload-score", encoding.GetBytes(requestJsonString));

    yield return subirPuntuacionWWW;

    if (string.IsNullOrEmpty(subirPuntuacionWWW.error)) {

      // ERROR is tested before SUCCESS, so a body containing both counts as a failure; a body with
      // neither word falls through to the final branch and shows the error panel.
      if (subirPuntuacionWWW.text.Contains("ERROR")) {
        Debug.Log("Error al subir la puntuación. Asegurate de poner los campos con valores adecuados.");

        // Clearing the stored reply keeps FacebookCallback from posting a score left over from an
        // earlier successful upload.
        respuestaSubirPuntuacion = null;
        panelError.SetActive(true);

      } else if (subirPuntuacionWWW.text.Contains("SUCCESS")) {
        Debug.Log("Ranking subido!");

        respuestaSubirPuntuacion = JsonConvert.DeserializeObject<RespuestaSubirPuntuacion>(subirPuntuacionWWW.text);

        CrearRankingSubida();

        RellenarRanking();

        //Si tenemos permisos de publicar en Facebook los dejame publicar resultados, si no mostramos panel

        if (Game.current.infoUsuario.loginFacebook) {
          // Posting needs publish_actions on the current token; without it panelFacebook is shown
          // and nothing is posted.
          if (AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions")) {


            var scoreData = new Dictionary<string, string>();
            // The score sent to Facebook is the server's user_score from the reply, not the local
            // puntuacion value.
            scoreData["score"] = respuestaSubirPuntuacion.data.user_score;

            FB.API("/me/scores", HttpMethod.POST, delegate (IGraphResult result) {

              Debug.Log("score submit result" + result);

            }, scoreData);
          } else {

            panelFacebook.SetActive(true);
          }
        }
      } else {

        panelError.SetActive(true);
      }

    } else {

      panelError.SetActive(true);
      Debug.LogError("Hay algún error al crear usuario. Error: " + subirPuntuacionWWW.error);
    }

  }



  /// <summary>
  /// Requests publish permission; on success the callback posts the score from the last upload
  /// response, if that upload succeeded.
  /// </summary>
  public void LogInFace() {

    var permisos = new List<string>();
    permisos.Add("publish_actions");

    FB.LogInWithPublishPermissions(permisos, FacebookCallback);
  }

  //Cuando se inicia sesión
  void FacebookCallback(ILoginResult result) {

    // A score is posted only after a successful login and a stored upload reply; a failed or
    // never-run upload leaves the reply null, so nothing is sent.
    if (result.Error == null && respuestaSubirPuntuacion != null) {


      var scoreData = new Dictionary<string, string>();
      scoreData["score"] = respuestaSubirPuntuacion.data.user_score;

      FB.API("/me/scores", HttpMethod.POST, delegate (IGraphResult resultado) {

        Debug.Log("score submit result" + resultado);

      }, scoreData);
    }
  }






  /// <summary>
  /// Same three-column fill as in Ranking, run over the list CrearRankingSubida has just built; it
  /// also hides the loader.
  /// </summary>
  private void RellenarRanking() {

    posicion.text = string.Empty;
    nombre.text = string.Empty;
    puntuacion.text = string.Empty;

    foreach (UsuarioRanking user in ArrayPuntuaciones.usuariosMostrar) {

      posicion.text += user.posicion + "\n";

    }
    foreach (UsuarioRanking user in ArrayPuntuaciones.usuariosMostrar) {


      if (user.nombre.Length > 15) {
        user.nombre = user.nombre.Substring(0, 14) + "...";
      }

      nombre.text += user.nombre + "\n";

    }
    foreach (UsuarioRanking user in ArrayPuntuaciones.usuariosMostrar) {

      puntuacion.text += user.puntuacion + "\n";

    }

    carga.SetActive(false);

  }



  /// <summary>
  /// List order becomes display order: scores_above, then the player, then scores_below. The
  /// player's row uses the server's position and user_score but the locally stored name. For
  /// example, with two scores above and one below, the player appears on the third of four lines.
  /// </summary>
  private void CrearRankingSubida() {

    ArrayPuntuaciones.usuariosMostrar.Clear();


    //Rellenamos el array de las puntuaciones anteriores
    if (respuestaSubirPuntuacion.data.scores_above.Count != 0) {

      foreach (DatosRespuestaPuntuacion puntuacion in respuestaSubirPuntuacion.data.scores_above) {

        ArrayPuntuaciones.usuariosMostrar.Add(new UsuarioRanking(puntuacion.position, puntuacion.user.name,
                                                                      puntuacion.score));

      }

    }

    ArrayPuntuaciones.usuariosMostrar.Add(new UsuarioRanking(respuestaSubirPuntuacion.data.position, Game.current.infoUsuario.nombre,
                                                       respuestaSubirPuntuacion.data.user_score));

    if (respuestaSubirPuntuacion.data.scores_below.Count != 0) {


      foreach (DatosRespuestaPuntuacion puntuacion in respuestaSubirPuntuacion.data.scores_below) {

        ArrayPuntuaciones.usuariosMostrar.Add(new UsuarioRanking(puntuacion.position, puntuacion.user.name,
                                                                      puntuacion.score));

      }
    }

  }


}
