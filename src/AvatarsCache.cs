/*
 * Keeps avatar textures in memory, keyed by texture name, and mirrors each one as a PNG file in
 * the persistent data folder. GetAvatar checks the list first and falls back to reading the file.
 * A texture loaded from disk then passes through AddAvatar, so later lookups find it in memory.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class AvatarsCache : MonoBehaviour
{
    [SerializeField]
    private List<Texture2D> _Avatars;

    private static AvatarsCache _Instance;
    public static AvatarsCache Instance
    {
        get { return _Instance; }
    }

    private void Awake()
    {
        // Only the first instance to wake becomes Instance; later ones stay unregistered.
        if(_Instance == null)
        {
            _Instance = this;
        }
    }

    public void AddAvatar(Texture2D tex)
    {
        if(tex == null)
        {
            return;
        }

        var cached = _Avatars.Find(a => a.name == tex.name);
        if(cached == null)
        {
            _Avatars.Add(tex);
            byte[] bytes = tex.EncodeToPNG();
            try
            {
                // A failed write is swallowed, and the texture stays cached in memory.
                File.WriteAllBytes(Application.persistentDataPath + "/" + tex.name, bytes);
            }
            catch(Exception)
            {
            }
        }
    }

    public Texture2D GetAvatar(string userId)
    {
        var result = _Avatars.FirstOrDefault(a => a.name == userId);
        if(result == null)
        {
            result = GetAvatarFromFile(userId);
        }

        return result;
    }

    private Texture2D GetAvatarFromFile(string texName)
    {
        var path = Application.persistentDataPath + "/" + texName;
        if(!File.Exists(path))
        {
            return null;
        }

        // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded image.
        var texture = new Texture2D(1, 1);
        byte[] bytes = File.ReadAllBytes(path);
        texture.LoadImage(bytes);
        texture.name = texName;
        AddAvatar(texture);

        return texture;
    }
}
