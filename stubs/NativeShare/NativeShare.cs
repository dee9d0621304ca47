// Sustituto del complemento NativeShare: no hay hoja de compartir del sistema; se escribe la que se abriría.
using System;

public class NativeShare
{
    public void Share(string body, string filePath, string url, string subject)
    {
        Console.WriteLine("share sheet: " + subject + " | " + body + " | " + url + (filePath == null ? "" : " | " + filePath));
    }
}
