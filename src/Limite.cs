using UnityEngine;

public class Limite : MonoBehaviour
{

    public ManagerJuego managerJuego;
    public GameObject panelFinal;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any contact ends the round. Time stops, ManagerJuego stops updating, and the end panel and
    /// an interstitial appear.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D other)
    {
        Debug.Log("Has pérdido!");
        Time.timeScale = 0;
        managerJuego.enabled = false;
        this.panelFinal.SetActive(true);
        AdmobManager.manager.MostrarIntersticial();
    }
}
