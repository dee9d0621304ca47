using UnityEngine;

public class MinimizarApp : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
        //Se presiona el botón Back (En Android lo correcto es NO cerrar la aplicación, si no enviar está la background, 
        //evitando así futuros errores de "cerrar aplicaciones inesperadamente")

        if (Input.GetKey(KeyCode.Escape))
        {
            // Escape is the Android Back key; moveTaskToBack sends the activity to the background
            // instead of finishing it.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call<bool>("moveTaskToBack", true);
        }
	}
}
