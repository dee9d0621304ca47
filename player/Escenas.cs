// Las escenas que cargan los scripts, montadas como las guardaría su archivo de escena: objetos con
// los componentes de src/ y cada campo público enlazado. Solo lo que los scripts usan.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each private builder creates one scene's objects through the helpers at the bottom and wires the
/// public fields the scripts read. Motor.Cargar runs a builder after clearing the old scene and
/// calls Awake once it returns, so every link must be set by then.
/// </summary>
public static class Escenas
{
    /// <summary>
    /// Motor.Cargar looks scenes up by these keys, so this must run before the first
    /// SceneManager.LoadScene; a name not registered here throws KeyNotFoundException when its load
    /// is processed.
    /// </summary>
    public static void Registrar()
    {
        Motor.escenas["Menu"] = Menu;
        Motor.escenas["Juego"] = Juego;
        Motor.escenas["RankingGeneral"] = General;
        Motor.escenas["RankingFinal"] = Final;
        // Instrucciones needs nothing but a BotonesApp, and its panelRegistro is left unset.
        Motor.escenas["Instrucciones"] = () => Nuevo<BotonesApp>("BotonesApp");
    }

    private static void Menu()
    {
        Nuevo<AdmobManager>("AdmobManager");
        Nuevo<FirebaseManager>("FirebaseManager");
        Nuevo<MinimizarApp>("MinimizarApp");
        // The same panel objects go to several scripts, so a show or hide from any of them changes
        // what the others see; all start inactive.
        GameObject inicial = Panel("panelInicial"), juego = Panel("panelJuego"), error = Panel("panelError"), registro = Panel("panelRegistro");

        Logged logged = Nuevo<Logged>("Logged");
        logged.panelInicial = inicial;
        logged.panelJuegos = juego;
        logged.panelError = error;

        WebServices web = Nuevo<WebServices>("WebServices");
        // Programa's type command finds these fields by object name through Motor.Buscar, which
        // returns the first match, so the names must stay unique among live objects.
        web.nombreRegistro = Nuevo<InputField>("nombreRegistro");
        web.emailRegistro = Nuevo<InputField>("emailRegistro");
        web.contraseñaRegistro = Nuevo<InputField>("contraseñaRegistro");
        web.emailVerificar = Nuevo<InputField>("emailVerificar");
        web.contraseñaVerificar = Nuevo<InputField>("contraseñaVerificar");
        web.panelRegistro = registro;
        web.panelLogin = Panel("panelLogin");
        web.panelJuego = juego;
        web.panelError = error;
        web.panelInicio = inicial;
        web.panelUsuarioErroneo = Panel("panelUsuarioErroneo");
        web.panelInfoErronea = Panel("panelInfoErronea");

        InicioFacebook facebook = Nuevo<InicioFacebook>("InicioFacebook");
        facebook.panelInicial = inicial;
        facebook.panelJuego = juego;
        facebook.panelError = error;

        Logout logout = Nuevo<Logout>("Logout");
        logout.panelJuego = juego;
        logout.panelInicial = inicial;

        Nuevo<BotonesApp>("BotonesApp").panelRegistro = registro;

        Volumen volumen = Nuevo<Volumen>("Volumen");
        volumen.sonido = Imagen("sonido");
        volumen.mudo = Imagen("mudo");
        volumen.imagenBoton = Nuevo<Image>("imagenBoton");
        volumen.imagenBoton.sprite = volumen.sonido;
    }

    // La base y el colisionador de derrota quedan abajo; los puntos de aparición cuelgan de la cámara.
    private static void Juego()
    {
        ManagerJuego manager = Nuevo<ManagerJuego>("ManagerJuego");
        manager.camaraJuego = new GameObject("camaraJuego");
        manager.posicionSpawn = Lugar("posicionSpawn", 4, manager.camaraJuego.transform);
        manager.posSpawnFinal = Lugar("posSpawnFinal", 2.5f, manager.camaraJuego.transform);
        manager.imagenGrua = Nuevo<SpriteRenderer>("grua");
        manager.grua = manager.imagenGrua.transform;
        manager.gruaAbierta = Imagen("gruaAbierta");
        manager.gruaCerrada = Imagen("gruaCerrada");
        manager.imagenGrua.sprite = manager.gruaAbierta;
        manager.textoPuntos = Nuevo<Text>("textoPuntos");
        manager.textoCuenta = Nuevo<Text>("textoCuenta");
        GameObject final = Panel("panelFinal");
        manager.textoPuntosFinales = Nuevo<Text>("textoPuntosFinales");
        // Parented under panelFinal, which starts inactive, this text is out of activeInHierarchy
        // until the panel is shown.
        manager.textoPuntosFinales.transform.parent = final.transform;

        // The base is built like a brick at y -3, tagged "ladrillo", with a trigger strip on top;
        // only its SumadorPuntos gets a link, to the manager.
        Bloque("base", -3).managerJuego = manager;

        SumadorPuntos sumador = Bloque("ladrillo", 0);
        GameObject ladrillo = sumador.transform.parent.gameObject;
        // A disabled collider and a kinematic body keep Motor.Fisica from moving the brick or
        // testing it for contacts; one of them must change before it can fall.
        ladrillo.GetComponent<BoxCollider2D>().enabled = false;
        ladrillo.AddComponent<Rigidbody2D>().isKinematic = true;
        Ladrillo script = ladrillo.AddComponent<Ladrillo>();
        script.sumadorPuntos = sumador;
        script.imagenes = new List<Sprite> { Imagen("ladrillo1"), Imagen("ladrillo2"), Imagen("ladrillo3") };
        script.imagenBloque = ladrillo.AddComponent<SpriteRenderer>();
        script.imagenBloque.bounds.size = new Vector3(1.4f, 0.7f, 0);
        // Prefab takes the particle object out of Motor.objetos, so it never gets Start or Update
        // and only serves as a source for copies.
        script.prefabParticulas = Motor.Prefab(new GameObject("particulas"));
        script.sonido = ladrillo.AddComponent<AudioSource>();
        // Prefab runs last because it records the object's current state with Fijar and pulls out
        // the whole hierarchy, including the sumadorPuntos child made by Bloque.
        manager.prefabLadrillo = Motor.Prefab(ladrillo);

        manager.colliderDerrota = Lugar("colliderDerrota", -6, null).gameObject;
        manager.colliderDerrota.AddComponent<BoxCollider2D>().size = new Vector2(30, 1);
        Limite limite = manager.colliderDerrota.AddComponent<Limite>();
        limite.managerJuego = manager;
        limite.panelFinal = final;

        Nuevo<BotonesApp>("BotonesApp").panelRegistro = Panel("panelRegistro");
    }

    private static void General()
    {
        Ranking ranking = Nuevo<Ranking>("Ranking");
        ranking.posicion = Nuevo<Text>("posicion");
        ranking.nombre = Nuevo<Text>("nombre");
        ranking.puntuacion = Nuevo<Text>("puntuacion");
        // carga is a plain GameObject, not made with Panel, so unlike the panels it starts active.
        ranking.carga = new GameObject("carga");
        ranking.flechaDerecha = Nuevo<Button>("flechaDerecha");
        ranking.panelError = Panel("panelError");
        ranking.textoDisponible = Panel("textoDisponible");
        // This BotonesApp gets no panelRegistro, so that field stays null in this scene.
        Nuevo<BotonesApp>("BotonesApp");
    }

    private static void Final()
    {
        RankingFinal ranking = Nuevo<RankingFinal>("RankingFinal");
        ranking.posicion = Nuevo<Text>("posicion");
        ranking.nombre = Nuevo<Text>("nombre");
        ranking.puntuacion = Nuevo<Text>("puntuacion");
        ranking.panelFacebook = Panel("panelFacebook");
        ranking.panelError = Panel("panelError");
        ranking.carga = new GameObject("carga");
        Nuevo<BotonesApp>("BotonesApp");
    }

    // Un bloque como un ladrillo: etiquetado "ladrillo", con su colisionador y, en su parte de
    // arriba, el disparador de su SumadorPuntos.
    private static SumadorPuntos Bloque(string nombre, float y)
    {
        GameObject bloque = Lugar(nombre, y, null).gameObject;
        bloque.tag = "ladrillo";
        bloque.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 0.7f);
        // The trigger sits 0.35 above the block's centre, its top edge for a block 0.7 high; at
        // height 0.2 it spans y+0.25 to y+0.45, so for the base at -3 from -2.75 to -2.55.
        BoxCollider2D disparador = Lugar("sumadorPuntos", y + 0.35f, bloque.transform).gameObject.AddComponent<BoxCollider2D>();
        disparador.size = new Vector2(1.4f, 0.2f);
        // As a trigger it gets OnTriggerEnter2D from Motor.Fisica, and nothing comes to rest on
        // it.
        disparador.isTrigger = true;
        return disparador.gameObject.AddComponent<SumadorPuntos>();
    }

    private static Transform Lugar(string nombre, float y, Transform padre)
    {
        Transform lugar = new GameObject(nombre).transform;
        lugar.parent = padre;
        lugar.position = new Vector3(0, y, 0);
        return lugar;
    }

    private static T Nuevo<T>(string nombre) where T : Component, new()
    {
        return new GameObject(nombre).AddComponent<T>();
    }

    private static GameObject Panel(string nombre)
    {
        var panel = new GameObject(nombre);
        // Motor.Cargar records this hidden state with Fijar, so only later changes are printed.
        panel.SetActive(false);
        return panel;
    }

    private static Sprite Imagen(string nombre)
    {
        return new Sprite { name = nombre };
    }
}
