/*
 * Game tests run the tower scene through Prueba's helpers and the stub engine's frames. A round is
 * started, each brick hanging from the crane is dropped by setting Motor.tocar when the brick is
 * at a chosen x, and the tests check the score, the printed output, the time scale, the camera,
 * which bricks remain and where the menu buttons lead. Soltar is shared by the drop tests: it
 * waits for the crane to close on a brick, then touches until the crane opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JuegoTests : Prueba
{
    [Fact]
    public void UnaPartidaCuentaLosPisosAlineaYAcabaCuandoUnLadrilloFalla()
    {
        Arrancar();
        Orden("click BototonJugar");
        Hasta(() => Motor.escenaActual == "Juego" && !Activo("textoCuenta"));
        // The interstitial is loaded before the scene, and the countdown prints 3 down to 0 before
        // play starts.
        Assert.Contains("banner hidden\ninterstitial loaded\nscene Juego\ntextoCuenta: 3\ntextoCuenta: 2\ntextoCuenta: 1\ntextoCuenta: 0\n", Salida);

        // The first brick is dropped wherever it hangs, yet it must end at x 0, count one floor
        // and print "alineado".
        GameObject primero = Soltar(x => true);
        Hasta(() => Game.current.infoUsuario.puntuacion == 1);
        Hasta(() => Salida.Contains("alineado"));
        Assert.Equal(0, primero.transform.position.x);
        Assert.NotNull(Motor.Buscar("particulas(Clone)"));

        // A brick dropped more than 1.6 from the centre must miss and end the round. Right after
        // the drop, the crane is still at the brick's x.
        GameObject segundo = Soltar(x => Math.Abs(x) > 1.6f);
        Assert.Equal(segundo.transform.position.x, Motor.Buscar("grua").transform.position.x);
        Hasta(() => Activo("panelFinal"));
        Assert.Contains("Has pérdido!", Salida);
        Assert.Contains("interstitial shown", Salida);
        // Losing freezes time at scale 0, disables ManagerJuego and shows the one-floor score.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Motor.Buscar("ManagerJuego").GetComponent<ManagerJuego>().enabled);
        Assert.Equal("1", Texto("textoPuntosFinales"));
        Assert.Equal(1, Game.current.infoUsuario.puntuacion);
    }

    [Fact]
    public void LaTorreAceleraSubeLaCamaraPodaLosBloquesViejosYLlevaConsigoElLimite()
    {
        Arrancar();
        Pulsar("BototonJugar");
        var ladrillos = new List<GameObject>();
        for (int piso = 1; piso <= 12; piso++)
        {
            // Integer division makes the speed rise by 0.01 every five floors. Floors 1 and 2
            // expect 0.03, floor 7 gives 0.03 + (5/5)·0.01 = 0.04, and floor 12 gives 0.05. The
            // last argument compares to four decimals.
            ladrillos.Add(Soltar(x => Math.Abs(x) < 0.1f));
            // Cada ladrillo aparece mientras cae el anterior, así que cuenta los pisos de dos antes.
            Assert.Equal(0.03f + (Math.Max(0, piso - 2) / 5) * 0.01f, ladrillos.Last().GetComponent<Ladrillo>().velocidad, 4);
            Hasta(() => Game.current.infoUsuario.puntuacion == piso);
        }
        // After twelve floors the camera must sit between 8.4 and 9.0.
        Assert.InRange(Motor.Buscar("camaraJuego").transform.position.y, 12 * 0.7f, 12 * 0.75f);

        List<GameObject> vivos = Motor.objetos.Where(o => o.name == "ladrillo(Clone)").ToList();
        // Only seven bricks remain after twelve drops. The lowest one has no Rigidbody2D, every
        // brick above it keeps one, and the loss collider lies between -3 and the lowest brick.
        Assert.Equal(7, vivos.Count);
        // == is used here because the engine's operator treats a destroyed object as null, while
        // Assert.Null would see the reference that still exists.
        Assert.True(ladrillos[0] == null);
        Assert.Null(vivos[0].GetComponent<Rigidbody2D>());
        Assert.All(vivos.Skip(1), l => Assert.NotNull(l.GetComponent<Rigidbody2D>()));
        float limite = Motor.Buscar("colliderDerrota").transform.position.y;
        Assert.InRange(limite, -3f, vivos[0].transform.position.y);

        Soltar(x => Math.Abs(x) > 1.6f);
        Hasta(() => Activo("panelFinal"));
    }

    [Fact]
    public void PausaDetieneLaCuentaYElLadrilloYReanudarLosSigue()
    {
        Arrancar();
        Orden("click BototonJugar");
        // The pause comes in the middle of the countdown, and 300 frames later the count must not
        // have moved.
        Fotogramas(60);
        Orden("click Pausa");
        string cuenta = Texto("textoCuenta");
        Fotogramas(300);
        Assert.Equal(cuenta, Texto("textoCuenta"));
        Orden("click Reanudar");
        Hasta(() => !Activo("textoCuenta"));

        // The test waits until a brick hangs and lets it swing for 30 frames. Pause must then
        // freeze its x, and resuming must move it again within two frames.
        Hasta(() => Motor.Buscar("grua").GetComponent<SpriteRenderer>().sprite.name == "gruaCerrada");
        Fotogramas(30);
        Transform ladrillo = Motor.Buscar("ladrillo(Clone)").transform;
        Orden("click Pausa");
        float x = ladrillo.position.x;
        Fotogramas(30);
        Assert.Equal(x, ladrillo.position.x);
        Orden("click Reanudar");
        Fotogramas(2);
        Assert.NotEqual(x, ladrillo.position.x);
    }

    [Fact]
    public void LosBotonesDelMenuLlevanASusEscenasYLaPartidaRapidaPideElRegistro()
    {
        Arrancar();
        // A quick game sets partidaRapida. In that mode, BotonRankingFinal opens panelRegistro and
        // clears the flag instead of leaving the scene.
        Pulsar("BotonJugarYa");
        Assert.Equal("Juego", Motor.escenaActual);
        Assert.True(Game.current.infoUsuario.partidaRapida);

        Pulsar("BotonRankingFinal");
        Assert.True(Activo("panelRegistro"));
        Assert.False(Game.current.infoUsuario.partidaRapida);
        Assert.Equal("Juego", Motor.escenaActual);

        // Replay from the pause menu needs one frame for the scene load and must restore time
        // scale 1.
        Orden("click Pausa", "click BotonReplay");
        Motor.Fotograma();
        Assert.Equal(1, Time.timeScale);
        Pulsar("BotonRankingFinal");
        Assert.Equal("RankingFinal", Motor.escenaActual);

        Orden("click BotonJugarYa");
        Pulsar("BotonMenu");
        Assert.Equal("Menu", Motor.escenaActual);
        Assert.False(Game.current.infoUsuario.partidaRapida);

        Pulsar("BotonRanking");
        Assert.Equal("RankingGeneral", Motor.escenaActual);
        Assert.EndsWith("banner hidden\nscene RankingGeneral\n", Salida);
    }

    [Fact]
    public void CompartirAbreLaHojaConElTextoDelJuego()
    {
        Arrancar();
        Orden("click BotonCompartir");
        // The share sheet gets a title, the fixed invitation text and the link, separated by " |
        // ".
        Assert.Matches("share sheet: .+ \\| ¡Juega a .+ y construye el rascacielos más alto de la ciudad! \\| http://games.example/", Salida);
    }

    [Fact]
    public void MuteApagaYEnciendeElSonidoConSuIcono()
    {
        Arrancar();
        Image icono = Motor.Buscar("imagenBoton").GetComponent<Image>();
        // Each press switches the volume between 0 and 1 and changes the icon to match.
        Pulsar("Mute");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("mudo", icono.sprite.name);
        Pulsar("Mute");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("sonido", icono.sprite.name);
    }

    [Fact]
    public void AtrasMandaLaAplicacionAlFondo()
    {
        Arrancar();
        // Assert.Single with a condition requires exactly one matching line, so the back key must
        // send the app to the background only once across both frames.
        Orden("back");
        Motor.Fotograma();
        Motor.Fotograma();
        Assert.Single(Salida.Split('\n'), l => l.EndsWith("currentActivity.moveTaskToBack(True)"));
    }

    // Toca en cada fotograma en que el ladrillo que cuelga está donde se pide, hasta que la grúa lo suelta.
    private static GameObject Soltar(Func<float, bool> donde)
    {
        SpriteRenderer grua = Motor.Buscar("grua").GetComponent<SpriteRenderer>();
        Hasta(() => grua.sprite.name == "gruaCerrada");
        // The last brick clone in Motor.objetos is taken as the one on the crane.
        GameObject ladrillo = Motor.objetos.Last(o => o.name == "ladrillo(Clone)");
        Hasta(() =>
        {
            // tocar is written on every check, so it goes back to false whenever the crane is open
            // or the brick is outside the wanted range. A touch is reported only in the frames
            // where both conditions hold.
            Motor.tocar = grua.sprite.name == "gruaCerrada" && donde(ladrillo.transform.position.x);
            return grua.sprite.name == "gruaAbierta";
        });
        return ladrillo;
    }
}
