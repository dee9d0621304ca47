using UnityEngine;
using UnityEngine.UI;

public class Volumen : MonoBehaviour {

    public Image imagenBoton;

    public Sprite sonido, mudo;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Any volume other than exactly 1 shows the mute icon; checking every frame keeps the icon
		// in step with changes made elsewhere.
		if(AudioListener.volume == 1)
        {
            imagenBoton.sprite = sonido;
        }else
        {
            imagenBoton.sprite = mudo;

        }
	}

 


    //Función que se ejecutará cuando el usuario pulse el botón de sonido.
    public void Mute()
    {
        // Toggles between 1 and 0; a fractional volume goes to 1.
        if (AudioListener.volume == 1)
        {
            AudioListener.volume = 0;
        } else
        {
            AudioListener.volume = 1;
        }
    }
}
