/*
 * Drives the ranking screens end to end. Each test starts a server and the game, then seeds
 * accounts, scores or Facebook users, presses buttons and waits on the carga or panelError
 * objects. It then compares the newline-joined text of the posicion, nombre and puntuacion
 * columns. The four tests cover the general ranking, the friends ranking built from Facebook
 * scores, and the final ranking's score upload, retry and publish flow.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankingTests : Prueba
{
    [Fact]
    public void ElRankingGeneralMuestraLaListaOLaFilaVaciaYSinServidorPanelError()
    {
        Servidor();
        Arrancar();
        Registrar("Ana", "ana@correo.es", "secreto");
        Pulsar("BotonRanking");
        Hasta(() => !Activo("carga"));
        // An empty ranking still shows one placeholder row with position and score 0. Names longer
        // than 14 characters are cut to 14 plus "...", so "Bartolomé de las Casas" becomes
        // "Bartolomé de l...".
        Assert.Equal("0\n", Texto("posicion"));
        Assert.Equal("No hay puntuac...\n", Texto("nombre"));
        Assert.Equal("0\n", Texto("puntuacion"));
        // The right arrow stays disabled without a Facebook login. The friends test expects it
        // enabled after one.
        Assert.False(Motor.Buscar("flechaDerecha").GetComponent<Button>().interactable);
        Assert.True(Activo("textoDisponible"));

        Puntuacion("Bartolomé de las Casas", "bartolo@correo.es", 9);
        Puntuacion("Ana", "ana@correo.es", 3);
        Pulsar("BotonGeneral");
        Hasta(() => !Activo("carga"));
        Assert.Equal("1\n2\n", Texto("posicion"));
        Assert.Equal("Bartolomé de l...\nAna\n", Texto("nombre"));
        Assert.Equal("9\n3\n", Texto("puntuacion"));

        Parar();
        Pulsar("BotonGeneral");
        Hasta(() => Activo("panelError"));

        // The panel is hidden first so that the next wait only passes when the error-code reply
        // shows it again.
        Motor.Buscar("panelError").SetActive(false);
        Servidor("mole-game-ranking", "{\"code\":\"ERROR\"}");
        Pulsar("BotonGeneral");
        Hasta(() => Activo("panelError"));
    }

    [Fact]
    public void ElRankingDeAmigosNumeraLasPuntuacionesDeFacebookYUnErrorDejaLaLista()
    {
        Servidor();
        Arrancar();
        PublicarEnFacebook("20", "Berta", "Ruiz", 12);
        EntrarConFacebook("10", "Ana", "García");
        PublicarEnFacebook("10", "Ana", "García", 9);
        Pulsar("BotonRanking");
        Hasta(() => !Activo("carga"));
        Assert.True(Motor.Buscar("flechaDerecha").GetComponent<Button>().interactable);

        Pulsar("BotonAmigos");
        // The friends list appears with no loading wait. Rows are ordered by descending score and
        // numbered from 1.
        Assert.False(Activo("carga"));
        Assert.Equal("1\n2\n", Texto("posicion"));
        Assert.Equal("Berta Ruiz\nAna García\n", Texto("nombre"));
        Assert.Equal("12\n9\n", Texto("puntuacion"));

        // After logging out, pressing the button again must leave the previous list in place.
        FB.LogOut();
        Pulsar("BotonAmigos");
        Assert.False(Activo("carga"));
        Assert.Equal("Berta Ruiz\nAna García\n", Texto("nombre"));
    }

    [Fact]
    public void ElRankingFinalSubeLaPuntuacionYMuestraLasFilasDeAlrededorTrasUnError()
    {
        Servidor();
        Arrancar();
        Registrar("Ana", "ana@correo.es", "secreto");
        Puntuacion("Bea", "bea@correo.es", 10);
        Puntuacion("Carlos", "carlos@correo.es", 8);
        Puntuacion("Dora", "dora@correo.es", 6);
        Puntuacion("Elena", "elena@correo.es", 4);
        Puntuacion("Félix", "felix@correo.es", 2);
        Game.current.infoUsuario.puntuacion = 5;
        string contraseña = Game.current.infoUsuario.password;
        // A wrong password makes the upload of the local score 5 fail, which raises panelError.
        Game.current.infoUsuario.password = "mala";
        Pulsar("BotonRankingFinal");
        Hasta(() => Activo("panelError"));

        // The password is restored before continuing, so the retry succeeds.
        Game.current.infoUsuario.password = contraseña;
        Orden("click BotonContinuar");
        Hasta(() => !Activo("carga"));
        // Ana's 5 ranks 4th of six, so the rows run from position 2 to 6, two above and two below
        // her.
        Assert.Equal("2\n3\n4\n5\n6\n", Texto("posicion"));
        Assert.Equal("Carlos\nDora\nAna\nElena\nFélix\n", Texto("nombre"));
        Assert.Equal("8\n6\n5\n4\n2\n", Texto("puntuacion"));
        Assert.False(Activo("panelFacebook"));
    }

    [Fact]
    public void ElRankingFinalPidePermisoParaPublicarYDespuesPublicaLaMejorPuntuacion()
    {
        Servidor();
        Arrancar();
        EntrarConFacebook("10", "Ana", "García");
        Game.current.infoUsuario.puntuacion = 5;
        Pulsar("BotonRankingFinal");
        Hasta(() => Activo("panelFacebook"));
        // Until publish permission is granted, nothing has been posted.
        Assert.Equal("{\"data\":[]}", PuntuacionesDeFacebook());

        Orden("click LogInFace");
        Assert.Contains("\"score\":5,", PuntuacionesDeFacebook());

        // A lower later score of 3 leaves the published 5 in place, even though the log shows two
        // successful submits.
        Game.current.infoUsuario.puntuacion = 3;
        Pulsar("BotonRankingFinal");
        Hasta(() => !Activo("carga"));
        Assert.False(Activo("panelFacebook"));
        Assert.Contains("\"score\":5,", PuntuacionesDeFacebook());
        Assert.Contains("score submit result{\"success\":true}\nscene RankingFinal\nRanking subido!\nscore submit result{\"success\":true}", Salida);
    }

    private static void PublicarEnFacebook(string id, string nombre, string apellido, int puntos)
    {
        Facebook(id, nombre, apellido);
        FB.LogInWithPublishPermissions(new[] { "publish_actions" }, resultado => { });
        FB.API("/me/scores", HttpMethod.POST, resultado => { }, new Dictionary<string, string> { ["score"] = puntos.ToString() });
    }

    private static string PuntuacionesDeFacebook()
    {
        // The raw result is read straight after the call, so it stays null unless the callback has
        // already run.
        string crudo = null;
        FB.API("/app/scores", HttpMethod.GET, resultado => crudo = resultado.RawResult);
        return crudo;
    }
}
