/*
 * Holds the session in the static Game.current and persists it as JSON in
 * persistentDataPath/savedGame.gd. Load must run before any code reads Game.current. A missing
 * file, content that fails JSON parsing, or content that parses to null each yields a fresh Game.
 * Save writes whatever Game.current holds at that moment.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.IO;

[System.Serializable]
public class Game
{
    public static Game current;
    public UsuarioActual infoUsuario;

    public Game()
    {
        infoUsuario = new UsuarioActual();
    }
}

public static class SaveLoad
{
    /// <summary>
    /// After Save this refers to the same object as Game.current.
    /// </summary>
    public static Game savedGame = new Game();

    public static void Save()
    {
        savedGame = Game.current;
        string json = JsonConvert.SerializeObject(savedGame);
        File.WriteAllText(Application.persistentDataPath + "/savedGame.gd", json);
    }

    public static void Load()
    {
        Debug.Log(Application.persistentDataPath);
        if(File.Exists(Application.persistentDataPath + "/savedGame.gd"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/savedGame.gd");
            try
            {
                savedGame = JsonConvert.DeserializeObject<Game>(json);
            }
            catch (JsonException)
            {
                // A parse failure falls through to the same fresh-Game fallback as a file
                // containing null.
                savedGame = null;
            }
            if (savedGame == null)
            {
                savedGame = new Game();
            }
            Game.current = savedGame;
        }else
        {
            Game.current = new Game();
        }
    }
}
