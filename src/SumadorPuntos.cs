using UnityEngine;

public class SumadorPuntos : MonoBehaviour
{
    public ManagerJuego managerJuego;
    private bool sumar;

    // Start is called before the first frame update
    void Start()
    {
        this.sumar = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Scores once: the first brick entering the trigger adds one floor, and later entries are
        // ignored.
        if(other.tag == "ladrillo" && this.sumar)
        {
            this.sumar = false;
            this.managerJuego.SumarPiso();
        }
    }
}
