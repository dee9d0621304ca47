/*
 * Shows a leaderboard in three text columns, taken from either of two sources.
 * DescargarRankingGeneral posts the stored email and password as JSON to a web service and
 * deserializes the reply into the RespuestaTopRanking classes. PedirRankingFacebook instead asks
 * the Facebook Graph API for app scores and parses them with MiniJSON. Both paths refill the
 * static list ArrayPuntuaciones.usuariosMostrar and then call RellenarRanking, which writes one
 * line per entry and hides the loading indicator. Because the list is static, RankingFinal writes
 * and reads the same list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class UsuarioRanking {

  public int posicion;
  public string nombre, puntuacion;


  public UsuarioRanking(int posicion, string nombre, string puntuacion) {

    this.posicion = posicion;
    this.nombre = nombre;
    this.puntuacion = puntuacion;

  }



}

/// <summary>
/// The static list lives for the whole run regardless of scene loads, and every method that fills
/// it clears it first.
/// </summary>
public class ArrayPuntuaciones {

  //Array que contendrá los usuarios a mostrar.
  public static List<UsuarioRanking> usuariosMostrar = new List<UsuarioRanking>();

}





//ClASES PARA CONTENER DATOS DE PETICIÓN A DESCARGAR EL RANKING TOP
public class PeticionTopRanking {
  /// <summary>
  /// All fields are strings, so top_ranking is sent as the text "true" rather than a JSON boolean.
  /// </summary>
  public string user_email , password, game_id, top_ranking;
}

public class RespuestaTopRanking {
  public string code;
  public DatosRespuestaTopRanking data;
}

public class DatosRespuestaTopRanking {
  public List<PuntuacionTopDatosRespuesta> scores;
  
}

public class PuntuacionTopDatosRespuesta {
  public int position;
  public string score;
  public UsuariosTopDatosRespuesta user;
}

public class UsuariosTopDatosRespuesta {
  public string id;
  public string name;
  public string icon;
}
//CLASES PARA CONTENER DATOS DE PETICIÓN A SUBIR UPNTUACIÓN
public class PeticionSubirRanking {
  public string user_email, password, game_id, score;
}

public class RespuestaSubirPuntuacion {
  public string code;
  public DatosRespuestaSubirPuntuacion data;
}

public class DatosRespuestaSubirPuntuacion {
  public int position;
  public string user_score;
  public List<DatosRespuestaPuntuacion> scores_above;
  public List<DatosRespuestaPuntuacion> scores_below;
}

public class DatosRespuestaPuntuacion {
  public int position;
  public string score;
  public DatosRespuestaPuntuacionUsuarios user;
}

public class DatosRespuestaPuntuacionUsuarios {
  public string id;
  public string name;
  public string icon;
}


public class Ranking : MonoBehaviour {

  [Header("Descarga del ranking")]
  public Text posicion;

  public Text nombre, puntuacion;

  [Header("Interfaz")]
  public GameObject carga;
  public Button flechaDerecha;
  public GameObject panelError, textoDisponible;

  //Declarar las clases del ranking.
  RespuestaTopRanking respuestaTopRanking;

  RespuestaSubirPuntuacion respuestaSubirPuntuacion;

  // Use this for initialization
  void Start() {

    StartCoroutine(DescargarRankingGeneral());

    // PedirRankingFacebook checks the same login flag, so without a Facebook login the friends
    // arrow is disabled and the availability note is shown instead.
    if (!Game.current.infoUsuario.loginFacebook) {

      flechaDerecha.interactable = false;
      textoDisponible.SetActive(true);

    }

  }

  // Update is called once per frame
  void Update() {

  }

  public void BotonGeneral() {

    carga.SetActive(true);

    StartCoroutine(DescargarRankingGeneral());
  }

  public void BotonAmigos() {

    carga.SetActive(true);

    PedirRankingFacebook();
  }


  private IEnumerator DescargarRankingGeneral() {
    string peticionJsonString = JsonConvert.SerializeObject(new PeticionTopRanking {
      user_email = Game.current.infoUsuario.email,
      password = Game.current.infoUsuario.password,
      game_id = "4",
      top_ranking = "true"
    });

    var encoding = new UTF8Encoding();

    WWW topRankingWWW = new WWW("https://api.example/webservice.php/mole-game-ranking", encoding.GetBytes(peticionJsonString));

    yield return topRankingWWW;

    if (string.IsNullOrEmpty(topRankingWWW.error)) {

      // Both checks are raw substring matches. Success needs the exact text "code":"SUCCESS" with
      // no spaces. An empty list is caught by matching "data":[] before deserializing, because an
      // empty JSON array cannot be bound to the DatosRespuestaTopRanking object in the data field.
      if (topRankingWWW.text.Contains("\"code\":\"SUCCESS\"")) {

        if (!topRankingWWW.text.Contains("\"data\":[]")) {

          respuestaTopRanking = JsonConvert.DeserializeObject<RespuestaTopRanking>(topRankingWWW.text);
          CrearRankingDescarga();

        } else {

          CrearRankingVacioDescarga();

        }

        // Both branches refill the list first, so an empty ranking is still drawn, showing the
        // placeholder row.
        RellenarRanking();


      } else {

        Debug.Log("Error al descargar el ranking");
        panelError.SetActive(true);
      }

    } else {

      panelError.SetActive(true);
      Debug.LogError("Hay algún error al descargar el ranking. Error: " + topRankingWWW.error);
    }

  }


  public void PedirRankingFacebook() {

    if (Game.current.infoUsuario.loginFacebook) {

      // The reply arrives asynchronously in ScoresCallback; nothing is requested when the user has
      // no Facebook login.
      FB.API("/app/scores?fields=score,user.limit(10)", HttpMethod.GET, ScoresCallback);
    }
  }


  void ScoresCallback(IGraphResult result) {

    // On error only the loader is hidden; the list is not cleared, so the ranking shown before
    // stays on screen.
    if (result.Error != null) {
      carga.SetActive(false);
      return;
    }

    ArrayPuntuaciones.usuariosMostrar.Clear();

    var dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;

    var listAll = (List<object>)dict["data"];

    // Positions come from this counter in reply order (1, 2, 3…), not from the reply; name and
    // score become text by concatenation with an empty string.
    int contador = 1;
    foreach (object obj in listAll) {

      var entry = (Dictionary<string, object>)obj;

      var user = (Dictionary<string, object>)entry["user"];

      ArrayPuntuaciones.usuariosMostrar.Add(new UsuarioRanking(contador, "" + user["name"], "" + entry["score"]));

      contador++;
    }

    RellenarRanking();

  }



  private void CrearRankingDescarga() {
    ArrayPuntuaciones.usuariosMostrar.Clear();

    foreach (PuntuacionTopDatosRespuesta puntTop in respuestaTopRanking.data.scores) {

      // Here the server's own position is kept, unlike the counter used for Facebook scores.
      ArrayPuntuaciones.usuariosMostrar.Add(new UsuarioRanking(puntTop.position, puntTop.user.name,
                                                                    puntTop.score));

    }

  }


  private void CrearRankingVacioDescarga() {
    ArrayPuntuaciones.usuariosMostrar.Clear();

    // A single placeholder row at position 0 with score "0" stands in for an empty ranking.
    ArrayPuntuaciones.usuariosMostrar.Add(new UsuarioRanking(0, "No hay puntuaciones aún.", "0"));

  }





  /// <summary>
  /// Rows line up across the three columns because each loop walks the same list in the same order
  /// and ends every entry with a newline.
  /// </summary>
  private void RellenarRanking() {

    posicion.text = string.Empty;
    nombre.text = string.Empty;
    puntuacion.text = string.Empty;

    foreach (UsuarioRanking user in ArrayPuntuaciones.usuariosMostrar) {

      posicion.text += user.posicion + "\n";

    }
    foreach (UsuarioRanking user in ArrayPuntuaciones.usuariosMostrar) {

      // Names over 15 characters become 14 plus "...", e.g. 20 characters become 17. The list
      // entry itself is changed, and a second pass leaves that 17-character name as it is, since
      // cutting it again gives the same text.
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





}
