/*
 * Session fields saved with Game; password holds either an MD5 hex string or a Facebook access
 * token.
 */
using UnityEngine;

[System.Serializable]
public class UsuarioActual
{
    public string email;
    public string password;
    public string nombre;
    public string id;
    public int puntuacion;
    public bool partidaRapida;
    public bool loginNormal;
    public bool loginFacebook;
    public string token;
}
