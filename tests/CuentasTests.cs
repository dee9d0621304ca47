/*
 * Account tests drive the game through Prueba's helpers. Each case starts the program, types into
 * fields and clicks buttons with Orden, then checks which panels are active, what was printed to
 * Salida, the accounts held in datos.cuentas and the files saved under carpeta. The cases cover
 * registration, rejected registrations, password login, Facebook login from one and from two
 * installs, start-up login with and without a reachable server, log-out, and how a push
 * notification is printed.
 */
using System;
using System.IO;
using Backend;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class CuentasTests : Prueba
{
    [Fact]
    public void RegistrarEnviaElTokenDeFirebaseGuardaLaCuentaYEntraAlJuego()
    {
        Servidor();
        Arrancar();
        Registrar("Ana", "ana@correo.es", "secreto");

        // Assert.Single checks that exactly one account exists and returns it.
        Cuenta cuenta = Assert.Single(datos.cuentas);
        Assert.Equal("Ana", cuenta.name);
        // The token sent at registration must equal the one stored in the firebase_token file of
        // the data folder.
        Assert.Equal(File.ReadAllText(Path.Combine(carpeta, "firebase_token")), cuenta.firebase_token);
        Assert.Contains("\"loginNormal\":true", File.ReadAllText(Path.Combine(carpeta, "savedGame.gd")));
        Assert.Contains("banner shown", Salida);
    }

    [Fact]
    public void UnRegistroConCamposMalosOUnCorreoYaUsadoMuestraPanelInfoErronea()
    {
        Servidor();
        Arrancar();
        // Each row breaks one field: an empty name, an email without @, an email with no dot after
        // @, a space inside the email, a space inside the password, and a name with a leading
        // space.
        string[][] malos =
        {
            new[] { "", "ana@correo.es", "secreto" },
            new[] { "Ana", "anacorreo.es", "secreto" },
            new[] { "Ana", "ana@correo", "secreto" },
            new[] { "Ana", "ana @correo.es", "secreto" },
            new[] { "Ana", "ana@correo.es", "se creto" },
            new[] { " Ana", "ana@correo.es", "secreto" },
        };
        foreach (string[] campos in malos)
        {
            // The panel is hidden before each try so the assertion sees this row's result and not
            // one left over from an earlier row.
            Motor.Buscar("panelInfoErronea").SetActive(false);
            Orden("type nombreRegistro " + campos[0], "type emailRegistro " + campos[1], "type contraseñaRegistro " + campos[2], "click BotonRegistrar");
            // The message lists the fields, so a failure shows which row was accepted.
            Assert.True(Activo("panelInfoErronea"), string.Join(",", campos));
        }
        // Ten frames pass before the account list is checked, so any request a bad form had sent
        // would have time to finish.
        Fotogramas(10);
        Assert.Empty(datos.cuentas);

        Registrar("Ana", "ana@correo.es", "secreto");
        // A second click with the same fields repeats an email that is already used: the error
        // panel must appear, the register panel must stay open, and there must still be only one
        // account.
        Motor.Buscar("panelInfoErronea").SetActive(false);
        Orden("click BotonRegistrar");
        Hasta(() => Activo("panelInfoErronea"));
        Assert.True(Activo("panelRegistro"));
        Assert.Single(datos.cuentas);
    }

    [Fact]
    public void EntrarConLaContraseñaBuenaYNoConLaMala()
    {
        Servidor();
        Arrancar();
        Registrar("Ana", "ana@correo.es", "secreto");
        Orden("click LogOut", "type emailVerificar ana@correo.es", "type contraseñaVerificar otra", "click BotonLogin");
        Hasta(() => Activo("panelUsuarioErroneo"));
        Assert.True(Activo("panelLogin"));
        Assert.False(Activo("panelJuego"));

        // The name is cleared so the next check proves that the successful login set it again.
        Game.current.infoUsuario.nombre = null;
        Orden("type contraseñaVerificar secreto", "click BotonLogin");
        Hasta(() => Activo("panelJuego"));
        Assert.Equal("Ana", Game.current.infoUsuario.nombre);
        Assert.True(Game.current.infoUsuario.loginNormal);

        Orden("click LogOut");
        // panelInicial is hidden so that its return can be seen. The server then starts again with
        // log-user-access answering code ERROR, so a click that the credentials alone would let
        // through must end there and not in the game.
        Motor.Buscar("panelInicial").SetActive(false);
        Parar();
        Servidor("log-user-access", "{\"code\":\"ERROR\",\"data\":\"Acceso denegado\"}");
        Orden("click BotonLogin");
        Hasta(() => Activo("panelInicial"));
        Assert.False(Activo("panelJuego"));
    }

    [Fact]
    public void FacebookRegistraAlUsuarioNuevoDejaEntrarAlQueYaExisteYSinPerfilVuelveAlInicio()
    {
        Servidor();
        Arrancar();
        EntrarConFacebook("10", "Ana", "García");
        Cuenta cuenta = Assert.Single(datos.cuentas);
        Assert.Equal("Ana García", cuenta.name);
        // For a Facebook account the stored password is the Facebook access token.
        Assert.Equal(AccessToken.CurrentAccessToken.TokenString, cuenta.password);
        Assert.NotEmpty(cuenta.icon);
        Assert.Contains("\"loginFacebook\":true", File.ReadAllText(Path.Combine(carpeta, "savedGame.gd")));

        // Otra instalación del mismo usuario.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        // The new data folder holds no saved game. The Facebook click must therefore find the
        // existing account, print that it exists, and add no second one.
        Arrancar();
        Orden("click BotonLoginFacebook");
        Hasta(() => Activo("panelJuego"));
        Assert.Contains("El usuario ya existe", Salida);
        Assert.Single(datos.cuentas);

        Orden("click LogOut");
        // Without a Facebook profile, the login button falls back to panelInicial at once.
        Facebook(null, null, null);
        Orden("click BotonLoginFacebook");
        Assert.True(Activo("panelInicial"));
    }

    [Fact]
    public void AlArrancarEntraConLaCuentaGuardadaYSinServidorMuestraPanelErrorHastaReintentar()
    {
        Servidor();
        Arrancar();
        Registrar("Ana", "ana@correo.es", "secreto");
        // Restarting with the saved account opens the game without any click.
        Arrancar();
        Hasta(() => Activo("panelJuego"));
        Assert.False(Activo("panelInicial"));

        // With no server, the start-up login shows panelError. Once the server runs again,
        // ReintentarConexion logs in.
        Parar();
        Arrancar();
        Hasta(() => Activo("panelError"));
        Servidor();
        Orden("click ReintentarConexion");
        Hasta(() => Activo("panelJuego"));

        // A changed password makes the saved credentials fail, so start-up returns to panelInicial
        // and prints the ERROR reply.
        datos.cuentas[0].password = "cambiada";
        Arrancar();
        Hasta(() => Activo("panelInicial"));
        Assert.Contains("Error: {\"code\":\"ERROR\"", Salida);
    }

    [Fact]
    public void SalirBorraElAccesoGuardadoYCierraFacebook()
    {
        Servidor();
        Arrancar();
        EntrarConFacebook("10", "Ana", "García");

        Pulsar("LogOut");
        Assert.False(FB.IsLoggedIn);
        Assert.False(Activo("panelJuego"));
        Assert.True(Activo("panelInicial"));
        // The last three printed lines show the order of log-out: the banner is hidden first, then
        // the start panel is shown and the game panel is hidden.
        Assert.EndsWith("banner hidden\npanelInicial shown\npanelJuego hidden\n", Salida);
        string guardado = File.ReadAllText(Path.Combine(carpeta, "savedGame.gd"));
        Assert.Contains("\"loginNormal\":false,\"loginFacebook\":false", guardado);

        // With both login flags saved as false, a restart stays on panelInicial even after ten
        // frames.
        Arrancar();
        Fotogramas(10);
        Assert.True(Activo("panelInicial"));
        Assert.False(Activo("panelJuego"));
    }

    [Fact]
    public void UnaNotificacionSeEscribeConSusDatos()
    {
        Arrancar();
        // The fields are separated by "|": title, body, tag, then comma-separated key=value pairs,
        // which are printed in the order given.
        Orden("push Oferta|Juega hoy|promo|nivel=3,color=rojo");
        Assert.Contains("Titulo: Oferta\nBody: Juega hoy\nTag: promo\nDatos mensaje...\nClave: nivel          Valor: 3\nClave: color          Valor: rojo\n", Salida);
    }
}
