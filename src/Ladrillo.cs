/*
 * Controls one block under the crane. On Start it picks a random sprite and a random first
 * direction. Once ManagerJuego calls EmpezarMover, it swings between x = -1.9 and 1.9 each frame
 * until SoltarLadrillo hands it over to 2D physics. On its first collision it plays a sound. If it
 * landed on another block within margenAlineado horizontally, it also snaps to that block's x and
 * spawns particles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ladrillo : MonoBehaviour
{
    public SumadorPuntos sumadorPuntos;
    public List<Sprite> imagenes;
    public SpriteRenderer imagenBloque;
    public GameObject prefabParticulas;
    public AudioSource sonido;
    private bool caer;
    private bool direccion;
    private bool alinear;
    private bool sumar;
    private bool mover;
    /// <summary>
    /// Distance moved per frame, so the real swing speed depends on frame rate. ManagerJuego adds
    /// to this value through SetVelocidad.
    /// </summary>
    public float velocidad = 0.03f;
    public float margenAlineado = 0.15f;

    // Start is called before the first frame update
    void Start()
    {
        caer = false;
        alinear = true;
        sumar = true;
        mover = false;
        // The integer overload excludes the upper bound, so i is 0 or 1 and each starting
        // direction is equally likely.
        int i = Random.Range(0, 2);
        if (i == 0)
        {
            direccion = false;
        }
        else
        {
            direccion = true;
        }

        int img = Random.Range(0, this.imagenes.Count);
        this.imagenBloque.sprite = imagenes[img];
    }

    // Update is called once per frame
    void Update()
    {
        // Update keeps running while paused, so checking Time.timeScale stops the sway during a
        // pause or after a loss.
        if (!caer && Time.timeScale != 0 && mover)
        {
            MoverLadrillo();
        }


    }

    public void EmpezarMover()
    {
        mover = true;
    }

    public void SetVelocidad(float suma)
    {
        this.velocidad += suma;
    }

    private void MoverLadrillo()
    {
        if (!direccion)
        {
            transform.position = new Vector2(transform.position.x + velocidad, transform.position.y);
            // The block can overshoot the edge by up to velocidad. For example, at x = 1.88 with a
            // velocidad of 0.03 it moves to 1.91 before turning back.
            if (transform.position.x >= 1.9f)
            {
                direccion = true;
            }
        }
        else
        {
            transform.position = new Vector2(transform.position.x - velocidad, transform.position.y);
            if (transform.position.x <= -1.9f)
            {
                direccion = false;
            }
        }
    }

    public void SoltarLadrillo()
    {
        caer = true;
        // The collider is switched on only at release, so the block does not collide while it
        // swings.
        gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
        gameObject.GetComponent<Collider2D>().enabled = true;
    }

    public void OnCollisionEnter2D(Collision2D other)
    {
        // Cleared on the first contact, so later contacts neither play the sound nor realign the
        // block.
        if (alinear)
        {
            alinear = false;
            sonido.Play();
            if (other.gameObject.tag == "ladrillo")
            {
                float diferencia = other.transform.position.x - transform.position.x;
                if (diferencia < 0)
                {
                    diferencia = -diferencia;
                }

                // With the default margin of 0.15, an offset of 0.1 snaps the block while an
                // offset of 0.2 leaves it where it is.
                if (diferencia < margenAlineado)
                {
                    Debug.Log("alineado");
                    transform.position = new Vector3(other.transform.position.x, transform.position.y, transform.position.z);
                    GameObject particulas = Instantiate(this.prefabParticulas, this.transform);
                    particulas.transform.position = new Vector3(transform.position.x, transform.position.y - 0.6f, transform.position.z);
                }
            }

        }
    }

    public void AsignarManager(ManagerJuego manager)
    {
        // Hands the manager to the child SumadorPuntos, which calls SumarPiso once, the first time
        // another block enters its trigger.
        this.sumadorPuntos.managerJuego = manager;
    }
}
