// The scene and prefab builders: in code, the objects of each scene with the fields the scripts
// read, as Unity's scene files would hold them. Art is a blank placeholder.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
        }
    }
}
