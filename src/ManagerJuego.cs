/*
 * Runs the stacking loop as a string state machine driven from Update. It shows a three-second
 * countdown, spawns a block under the crane and lowers both to the release height. The block then
 * swings until a new touch drops it. The camera rises one block height before the next spawn.
 * listaBloques holds only the newest blocks: older ones lose their Rigidbody2D or are destroyed,
 * and the loss collider follows the oldest block still kept. The score arrives through SumarPiso
 * and is mirrored into Game.current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManagerJuego : MonoBehaviour
{
    public GameObject camaraJuego;
    public GameObject prefabLadrillo;
    public Transform posicionSpawn;
    public Transform posSpawnFinal;
    public GameObject colliderDerrota;
    public Transform grua;
    public SpriteRenderer imagenGrua;
    public Sprite gruaAbierta;
    public Sprite gruaCerrada;
    public Text textoPuntos;
    public Text textoPuntosFinales;
    public Text textoCuenta;
    private GameObject objetoLadrillo;
    private Ladrillo ladrillo;
    /// <summary>
    /// Cycles inicio, spawn, bajar, soltar, moverCamara, then back to spawn. A value outside the
    /// switch does nothing.
    /// </summary>
    private string estado;
    private int contadorLadrillos;
    private float yObjetivoCamara;
    private List<GameObject> listaBloques;
    /// <summary>
    /// Separate from Time.timeScale because Update still runs when timeScale is 0, and the movement
    /// here is per frame, not time-scaled.
    /// </summary>
    private bool pausa;
    /// <summary>
    /// Time at which the countdown started, taken in Start.
    /// </summary>
    private float tiempoInicio;

    // Start is called before the first frame update
    void Start()
    {
        estado = "inicio";
        contadorLadrillos = 0;
        Game.current.infoUsuario.puntuacion = contadorLadrillos;
        listaBloques = new List<GameObject>();
        pausa = false;
        tiempoInicio = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (!pausa)
        {
            switch (estado)
            {
                case "inicio":
                    CuentaAtras();
                    break;
                case "spawn":
                    ActualizarInterfaz();
                    this.SpawnLadrillo();
                    break;
                case "bajar":
                    ActualizarInterfaz();
                    this.Bajar();
                    break;
                case "soltar":
                    ActualizarInterfaz();
                    this.MoverGrua();
                    this.Lanzar();
                    break;
                case "moverCamara":
                    ActualizarInterfaz();
                    this.MoverCamara();
                    break;
            }
        }
        
    }

    private void CuentaAtras()
    {
        if(3 - (Time.time - tiempoInicio) <= 0)
        {
            textoCuenta.text = "0";
        }
        else
        {
            // Shows the remaining seconds truncated toward zero. For example, after 1.4 s elapsed,
            // 3 - 1.4 = 1.6 is shown as "1".
            textoCuenta.text = "" + (int)(3 - (Time.time - tiempoInicio));
        }

        if ((Time.time - tiempoInicio) >= 3)
        {
            textoCuenta.gameObject.SetActive(false);
            this.estado = "spawn";
        }
    }

    private void ActualizarInterfaz()
    {
        this.textoPuntos.text = "" + this.contadorLadrillos;
        this.textoPuntosFinales.text = "" + this.contadorLadrillos;
    }



    private void Lanzar()
    {
        if (Input.touchCount > 0)
        {
            // Reacts only to a touch that has just begun, and ignores touches over UI elements
            // such as the pause button.
            if (Input.GetTouch(0).phase == TouchPhase.Began && !IsPointerOverUIObject())
            {
                this.ladrillo.SoltarLadrillo();
                this.imagenGrua.sprite = this.gruaAbierta;
                // The camera target is one prefab height above the camera's current y, which
                // matches one tower level.
                this.yObjetivoCamara = this.camaraJuego.transform.position.y + this.prefabLadrillo.GetComponent<Renderer>().bounds.size.y;
                this.estado = "moverCamara";
            }
        }
    }

    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // True when any raycaster reports a hit at the pointer position.
        return results.Count > 0;
    }

    private void SpawnLadrillo()
    {
        this.objetoLadrillo = Instantiate(this.prefabLadrillo);
        this.objetoLadrillo.transform.position = this.posicionSpawn.position;
        this.grua.position = new Vector3(this.posicionSpawn.position.x, this.posicionSpawn.position.y + 1.8f, this.grua.position.z);
        this.imagenGrua.sprite = this.gruaCerrada;
        // Once the score reaches 10, the loss collider sits 2 units below the oldest kept block.
        // Limite then ends the game when something hits it.
        if(this.contadorLadrillos >= 10)
        {
            this.colliderDerrota.transform.position = new Vector2(this.listaBloques[0].transform.position.x, this.listaBloques[0].transform.position.y - 2);
        }
        this.listaBloques.Add(this.objetoLadrillo);
        // Example: adding the 7th block removes the Rigidbody2D of entry 1. Adding the 8th also
        // destroys entry 0, which brings the list back to 7.
        if (this.listaBloques.Count >= 7)
        {
            if (this.listaBloques.Count == 8)
            {
                Destroy(this.listaBloques[1].GetComponent<Rigidbody2D>());
                GameObject aux = this.listaBloques[0];
                this.listaBloques.Remove(aux);
                Destroy(aux);
            }
            else
            {
                Destroy(this.listaBloques[1].GetComponent<Rigidbody2D>());
            }
        }
        this.ladrillo = this.objetoLadrillo.GetComponent<Ladrillo>();
        // Integer division adds 0.01 for every 5 points, capped at 0.07. For example, 12 points
        // gives 2 × 0.01 = 0.02, and 35 or more gives the cap.
        float velocidadSuma = (this.contadorLadrillos / 5) * 0.01f;
        if(velocidadSuma > 0.07f)
        {
            velocidadSuma = 0.07f;
        }
        // Added to a fresh prefab instance each spawn, so the boost does not accumulate across
        // blocks.
        this.ladrillo.SetVelocidad(velocidadSuma);
        this.ladrillo.AsignarManager(this);
        this.estado = "bajar";
    }

    private void Bajar()
    {    
        // Lowers the newest block, and the crane with it, by 0.1 per frame until the block reaches
        // posSpawnFinal; then the sway begins.
        if (this.listaBloques[listaBloques.Count - 1].transform.position.y > this.posSpawnFinal.position.y)
        {
            listaBloques[listaBloques.Count - 1].transform.position = new Vector3(this.listaBloques[listaBloques.Count - 1].transform.position.x, this.listaBloques[listaBloques.Count - 1].transform.position.y - 0.1f, this.listaBloques[listaBloques.Count - 1].transform.position.z);
            this.grua.position = new Vector3(this.listaBloques[listaBloques.Count - 1].transform.position.x, this.grua.position.y - 0.1f, this.grua.position.z);
        }
        else
        {
            this.ladrillo.EmpezarMover();
            this.estado = "soltar";
        }
    }

    private void MoverGrua()
    {
        this.grua.position = new Vector3(this.listaBloques[listaBloques.Count - 1].transform.position.x, this.grua.position.y, this.grua.position.z);
    }

    private void MoverCamara()
    {
        if (this.camaraJuego.transform.position.y < this.yObjetivoCamara)
        {
            // The camera rises 0.05 per frame while the crane rises 0.1 per frame.
            this.camaraJuego.transform.position = new Vector3(camaraJuego.transform.position.x, this.camaraJuego.transform.position.y + 0.05f, camaraJuego.transform.position.z);
            this.grua.position = new Vector3(this.grua.position.x, this.grua.position.y + 0.1f, this.grua.position.z);
        }
        else
        {
            this.estado = "spawn";
        }
    }

    public void Pausa()
    {
        this.pausa = true;
        // Reanudar sets timeScale back to exactly 1, not to any earlier value.
        Time.timeScale = 0;
    }

    public void Reanudar()
    {
        this.pausa = false;
        Time.timeScale = 1;
    }


    public void SumarPiso()
    {
        // Each block's SumadorPuntos calls this at most once, so the score counts the blocks that
        // landed.
        this.contadorLadrillos++;
        Game.current.infoUsuario.puntuacion = contadorLadrillos;
    }


}
